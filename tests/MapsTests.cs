/*
 * Tests the event form's map editor and the details page's map on a shared site, and the map
 * settings view on a separate site. Mapped events are stored by running SaveMappedEvent through
 * the site host. Their geomapping text has a first part that names the service and two more parts
 * that give the position. The editor is checked by saving the edit form and reading the stored
 * text back through Geomapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Telerik.Cms.Engine;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The map editor of the event form and the map of an event's details on the example site.</summary>
	public class MapsTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public MapsTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>Saves a published event with the given geomapping data; returns its content id.</summary>
		public static string SaveMappedEvent(string title, string geomapping)
		{
			var manager = new EventsManager("Events");
			DateTime now = DateTime.Now;
			IContent item = EventsDataTests.SaveEvent(manager, title, now.AddDays(20), now.AddDays(21));
			// Publication and expiration are set around now so that the event shows on the public
			// list, where the details test finds it.
			item.SetMetaData(manager.PublicationDateField, now.AddDays(-1));
			item.SetMetaData(manager.ExpirationDateField, now.AddDays(100));
			item.SetMetaData(manager.GeomappingDataField, geomapping);
			manager.Content.SaveContent(item);
			return item.ID.ToString();
		}

		public static string Geomapping(string id)
		{
			var manager = new EventsManager("Events");
			return (string)manager.Content.GetContent(new Guid(id)).GetMetaData(manager.GeomappingDataField);
		}

		[Fact]
		public void EditorKeepsTheServiceAndPositionAndCutsCoordinatesToEightCharacters()
		{
			string id = (string)this.host.Run(typeof(MapsTests), nameof(SaveMappedEvent), "Mapped fair", "google;42.1;23.3");
			string edit = "/Admin.aspx?view=EventsItemsView/EventsItemEdit&param=" + id;
			var browser = new Browser(this.host);
			browser.Get(edit);
			browser.Post(new Dictionary<string, string> { { browser.NameOf("saveButton"), "Save" } });
			// Saving without changes rewrites the text with a space on each side of every
			// separator.
			Assert.Equal("google ; 42.1 ; 23.3", this.host.Run(typeof(MapsTests), nameof(Geomapping), id));

			browser.Get(edit);
			browser.Post(new Dictionary<string, string> { { browser.NameOf("geoLatitude"), "42.697708213" }, { browser.NameOf("saveButton"), "Save" } });
			// The latitude's twelve characters are cut to eight, 42.69770, while the unchanged
			// longitude stays as it was.
			Assert.Equal("google ; 42.69770 ; 23.3", this.host.Run(typeof(MapsTests), nameof(Geomapping), id));
		}

		[Fact]
		public void DetailsDrawTheMapOnlyForAnEventWithAService()
		{
			this.host.Run(typeof(MapsTests), nameof(SaveMappedEvent), "Harbour fair", "google ; 43.2 ; 27.9");
			this.host.Run(typeof(MapsTests), nameof(SaveMappedEvent), "Unmapped fair", "none ; 43.2 ; 27.9");
			var browser = new Browser(this.host);
			string list = browser.Get("/Default.aspx").Html;
			// Finds the title's details link in the public list, decodes its HTML-encoded href and
			// fetches the page.
			Func<string, string> details = title => browser.Get(WebUtility.HtmlDecode(Regex.Match(list, "href=\"([^\"]*CntItem=[^\"]*)\">" + title + "<").Groups[1].Value)).Html;
			Assert.Contains("EventsView.Create('EventsView', 'EventsView_ctl00_ctl00_mapPanel', '1', '43.2', '27.9',", details("Harbour fair"));
			string unmapped = details("Unmapped fair");
			Assert.Contains("Unmapped fair", unmapped);
			// A service of none still shows the details but draws no map.
			Assert.DoesNotContain("EventsView.Create(", unmapped);
		}
	}

	/// <summary>
	/// The map services' settings view. Saving rewrites the site's Web.config, which restarts the
	/// site, so this class has a site of its own and one test.
	/// </summary>
	public class MapSettingsTests : IClassFixture<SiteFixture>
	{
		private readonly WebSite site;

		public MapSettingsTests(SiteFixture fixture)
		{
			this.site = fixture.Site;
		}

		[Fact]
		public void SettingsViewSavesTheFiveValuesIntoTheSiteConfigurationOrReportsTheFailure()
		{
			string path = Path.Combine(this.site.Directory, "Web.config");
			var values = new Dictionary<string, string>
			{
				{ "googleMapsAPIKey", "gkey" }, { "googleMapsAPIUrl", "/g.js?key=" }, { "yahooMapsAPIKey", "ykey" },
				{ "yahooMapsAPIUrl", "/y.js?appid=" }, { "liveSearchMapsAPIUrl", "/live.js" },
			};
			var browser = new Browser(this.site.Host);
			// Before saving, the form shows the site's current URL setting.
			Assert.Contains("value=\"/maps/maps.js?service=live\"", browser.Get("/Admin.aspx?view=GeomappingSettingsView").Html);
			var fields = new Dictionary<string, string> { { browser.NameOf("save"), "Save" } };
			// Fills the five settings into the form by their generated field names.
			foreach (var pair in values)
				fields[browser.NameOf(pair.Key)] = pair.Value;

			// While another program holds the file open for reading, it cannot be written.
			string html;
			// Holding Web.config open with only read sharing makes the site's write fail, so the
			// view reports the failure and the file keeps its old content.
			using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				html = browser.Post(fields).Html;
			Assert.Contains(AdminTests.Message("GeomappingSettingsUpdated_Failure"), html);
			Assert.DoesNotContain("gkey", File.ReadAllText(path));

			// The same post succeeds once the file is released, and it writes each setting as an
			// attribute.
			html = browser.Post(fields).Html;
			Assert.Contains(AdminTests.Message("GeomappingSettingsUpdated_Success"), html);
			string config = File.ReadAllText(path);
			foreach (var pair in values)
				Assert.Contains(pair.Key + "=\"" + pair.Value + "\"", config);
		}
	}
}
