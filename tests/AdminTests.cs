/*
 * Drives the example site's admin page through a Browser and checks both the rendered HTML and the
 * stored events. AdminTests covers the panel, the new-event form with its validation, and the
 * edit, preview and history views. AdminTemplateTests changes the site's template files so that it
 * can check the pages without some optional controls. Stored data is read by handing static
 * methods such as EventTitles, by type and name, to the site host's Run. All tests of a class
 * share one site, so each test keeps its events in a time range of its own and checks only that
 * range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The admin panel on the example site's admin page.</summary>
	public class AdminTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public AdminTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>
		/// Reads the text from the module assembly's message resources, so the assertions follow
		/// the resource wording instead of a copy of it.
		/// </summary>
		public static string Message(string key)
		{
			return new ResourceManager("Telerik.Events.Resources.Messages", typeof(EventsModule).Assembly).GetString(key);
		}

		/// <summary>Fills the new-event form and saves it; returns the page shown after.</summary>
		public static Response CreateEvent(Browser browser, string title, string start, string end, string publication = "2020-01-01", string street = "1 Main St", string category = "")
		{
			// The form is loaded first so that NameOf can resolve the generated field names and
			// the post goes back to this page. Expiration is fixed far ahead, so a publication
			// value later than it makes the save fail.
			browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemNew");
			return browser.Post(new Dictionary<string, string>
			{
				{ browser.NameOf("Title"), title },
				{ browser.NameOf("Event_Start$dateInput"), start },
				{ browser.NameOf("Event_End$dateInput"), end },
				{ browser.NameOf("Publication_Date$dateInput"), publication },
				{ browser.NameOf("Expiration_Date$dateInput"), "2099-01-01" },
				{ browser.NameOf("Street"), street },
				{ browser.NameOf("City"), "Springfield" },
				{ browser.NameOf("Category"), category },
				{ browser.NameOf("saveButton"), "Save" },
			});
		}

		public static string EventTitles(DateTime from, DateTime to)
		{
			// Titles of the events that overlap the range, joined with commas; an empty string
			// means there are none, which callers use to check that nothing was saved.
			return string.Join(",", new EventsManager("Events").GetEvents(from, to, "").Cast<IEvent>().Select(e => e.EventTitle));
		}

		[Fact]
		public void AdminPageShowsThePanelWithItsViewsAndProvider()
		{
			string html = new Browser(this.host).Get("/Admin.aspx").Html;
			// Each label must appear as the whole text of an element, which the brackets around it
			// require.
			foreach (string key in new[] { "CommandPanel_EventsItems_Title", "Categories", "Tags", "Permissions", "Comments", "GeomappingSettings" })
				Assert.Contains(">" + Message(key) + "<", html);
			Assert.Contains("<option selected=\"selected\" value=\"Events\">Events</option>", html);
			Assert.Contains("schedulerViewCommand", html);
		}

		[Fact]
		public void NewEventFormCreatesAnEventThatListsAndEdits()
		{
			// The cast keeps the string array as one argument instead of letting it spread into
			// the argument list.
			this.host.Run(typeof(RssTests), nameof(RssTests.CreateCategories), (object)new[] { "Concerts" });
			var browser = new Browser(this.host);
			Assert.Contains("<option value=\"Concerts\">Concerts</option>", browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemNew").Html);
			string list = CreateEvent(browser, "Jazz night", "2035-06-01 20:00", "2035-06-01 23:00", category: "Concerts").Html;
			Assert.Contains("Jazz night", list);
			Assert.Equal("Jazz night", this.host.Run(typeof(AdminTests), nameof(EventTitles), new DateTime(2035, 6, 1), new DateTime(2035, 6, 2)));

			// The list links each title to its item by a 36-character identifier, which the edit,
			// preview and history views take as param.
			string id = Regex.Match(list, "param=([0-9a-f-]{36})\">Jazz night").Groups[1].Value;
			browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemEdit&param=" + id);
			Assert.Contains("value=\"Jazz night\"", browser.Last.Html);
			Assert.Contains("value=\"1 Main St\"", browser.Last.Html);
			// Only the title is sent; the preview below still shows the category, so the other
			// fields keep their values.
			list = browser.Post(new Dictionary<string, string> { { browser.NameOf("Title"), "Jazz evening" }, { browser.NameOf("saveButton"), "Save" } }).Html;
			Assert.Contains("Jazz evening", list);
			Assert.Equal("Jazz evening", this.host.Run(typeof(AdminTests), nameof(EventTitles), new DateTime(2035, 6, 1), new DateTime(2035, 6, 2)));

			string preview = browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemPreview&param=" + id).Html;
			Assert.Contains("Jazz evening", preview);
			Assert.Contains(">Concerts<", preview);
			// One edit after the first save makes the history show a second version.
			Assert.Contains("Version 2", browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemHistory&param=" + id).Html);
		}

		[Fact]
		public void EditFormRefusesAStartAfterTheEndAndAnExpiredPublication()
		{
			var browser = new Browser(this.host);
			// Start is a day after end here, so the save is refused with the ordering message.
			string html = CreateEvent(browser, "Backwards", "2036-01-02 10:00", "2036-01-01 10:00").Html;
			Assert.Contains(Message("EventStartSmallerThanEventEnd"), html);
			// Publication is set later than the fixed expiration in CreateEvent, so this save
			// fails on the publication rule.
			html = CreateEvent(browser, "Expired", "2036-01-01 10:00", "2036-01-01 12:00", "2099-06-01").Html;
			Assert.Contains(Message("PublicationDateSmallerThanExpirationDate"), html);
			// Both events fall in this range; an empty result confirms that neither refused form
			// stored an item.
			Assert.Equal("", this.host.Run(typeof(AdminTests), nameof(EventTitles), new DateTime(2036, 1, 1), new DateTime(2036, 1, 3)));
		}
	}

	/// <summary>
	/// The admin panels with site templates that leave out optional controls. Each template is
	/// written before the site first compiles it, as the site sees a later change only after a while.
	/// </summary>
	public class AdminTemplateTests : IClassFixture<SiteFixture>
	{
		private readonly WebSite site;

		public AdminTemplateTests(SiteFixture fixture)
		{
			this.site = fixture.Site;
		}

		[Fact]
		public void NewEventFormWorksWithoutTheOptionalStateRowAndPublishingPickers()
		{
			string name = "Telerik.Events.Resources.ControlTemplates.Backend.EventsItemNew.ascx";
			// The state row is kept as a plain list item, so its server control is gone while the
			// markup stays.
			string template = new StreamReader(typeof(EventsModule).Assembly.GetManifestResourceStream(name)).ReadToEnd().Replace("<li id=\"liState\" runat=\"server\">", "<li>");
			Directory.CreateDirectory(Path.Combine(this.site.Directory, "App_Templates"));
			// A file under App_Templates with the embedded resource's name is used by the site in
			// place of the built-in template; the two date pickers are removed from it.
			File.WriteAllText(Path.Combine(this.site.Directory, "App_Templates", name), Regex.Replace(template, "<telerik:RadDatePicker ID=\"(Publication|Expiration)_Date\" runat=\"server\" />", ""));
			var browser = new Browser(this.site.Host);
			Assert.Equal(200, browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemNew").Status);
			// No publication or expiration values are sent because the form no longer has those
			// fields.
			browser.Post(new Dictionary<string, string>
			{
				{ browser.NameOf("Title"), "Sea swim" },
				{ browser.NameOf("Event_Start$dateInput"), "2037-07-01 08:00" },
				{ browser.NameOf("Event_End$dateInput"), "2037-07-01 09:00" },
				{ browser.NameOf("saveButton"), "Save" },
			});
			Assert.Equal("Sea swim", this.site.Host.Run(typeof(AdminTests), nameof(AdminTests.EventTitles), new DateTime(2037, 7, 1), new DateTime(2037, 7, 2)));
		}

		[Fact]
		public void OldPanelCommandsWorkWithTheBuiltInTemplateAndWithAButton()
		{
			string path = Path.Combine(this.site.Directory, "Templates", "EventsCommandPanel.ascx");
			string template = File.ReadAllText(path);
			// Without the site's file the built-in template is used, which has no categories or tags buttons.
			File.Delete(path);
			var browser = new Browser(this.site.Host);
			browser.Get("/OldAdmin.aspx");
			Assert.Contains("<li>View: allowed</li>", OldPanelTests.Click(browser, "permissionViewButton").Html);

			// tagsView becomes a plain button, which posts its own name and value instead of
			// running a postback script, so the post below names it directly.
			File.WriteAllText(path, template.Replace("asp:LinkButton ID=\"tagsView\"", "asp:Button ID=\"tagsView\""));
			this.site.Host.Run(typeof(OldPanelTests), nameof(OldPanelTests.Save), "Kite fair", DateTime.Today, DateTime.Today.AddHours(2), "kites");
			browser.Get("/OldAdmin.aspx");
			// The tag list counts the one event saved with that tag.
			Assert.Contains("<li>kites (1)</li>", browser.Post(new Dictionary<string, string> { { browser.NameOf("tagsView"), "Tags" } }).Html);
		}
	}
}
