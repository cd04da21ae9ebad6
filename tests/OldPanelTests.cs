/*
 * Drives the old admin page through Browser, clicking ASP.NET postback links found in the page
 * HTML and posting its forms, then checks storage by running static methods inside the site
 * through SiteHost.Run. Save runs in the site's application domain, so it returns the event ID as
 * a string that can cross back. The map settings test has its own class, so xUnit gives it its own
 * SiteFixture instance, because saving rewrites Web.config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The obsolete control panel on the example site's old admin page.</summary>
	public class OldPanelTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public OldPanelTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>Clicks the page's postback link (or tab) whose target ends with <paramref name="id"/>.</summary>
		public static Response Click(Browser browser, string id, string argument = "", Dictionary<string, string> fields = null)
		{
			string html = System.Net.WebUtility.HtmlDecode(browser.Last.Html);
			// The id must follow a '$' and end the target, so "EditCnt$save" matches a target
			// ending in "$EditCnt$save". Decoding first turns HTML-encoded quotes back into the
			// quote characters the pattern needs.
			string target = Regex.Match(html, "__doPostBack\\('([^']*\\$" + Regex.Escape(id) + ")'").Groups[1].Value;
			Assert.True(target.Length > 0, "No link " + id + " on the page.");
			// Caller fields are reused and get __EVENTARGUMENT added; Post lays them over the
			// page's own form values and sets __EVENTTARGET to the target found above.
			fields = fields ?? new Dictionary<string, string>();
			fields["__EVENTARGUMENT"] = argument;
			return browser.Post(fields, target);
		}

		/// <summary>Saves an event with a tag or none; returns the event's ID.</summary>
		public static string Save(string title, DateTime start, DateTime end, string tag)
		{
			var manager = new EventsManager("Events");
			// SaveEvent yields a content item, and the event's own ID is looked up from that
			// item's ID.
			return manager.GetEventByContentId(EventsDataTests.SaveEvent(manager, title, start, end, tag).ID).ID.ToString();
		}

		[Fact]
		public void FormCreatesAnEventAndKeepsItsInputAcrossTheMapSettingsDialog()
		{
			var browser = new Browser(this.host);
			Assert.Contains(">Map settings<", browser.Get("/OldAdmin.aspx").Html);
			Click(browser, "createNew");
			// The typed-in form values go along with the dialog postback, so they can be checked
			// for after the Back button below.
			Click(browser, "geomappingSettingsButton", "", new Dictionary<string, string>
			{
				{ browser.NameOf("Title"), "Paper boats" },
				{ browser.NameOf("Event_Start$dateInput"), "2041-03-05 10:00" },
				{ browser.NameOf("Event_End$dateInput"), "2041-03-05 12:00" },
				{ browser.NameOf("editor"), "Text of X" },
			});
			string form = browser.Post(new Dictionary<string, string> { { browser.NameOf("cancelButton1"), "Back" } }).Html;
			Assert.Contains("value=\"Paper boats\"", form);
			string list = Click(browser, "EditCnt$save").Html;
			Assert.Contains(">Paper boats<", list);
			// Takes the "editN" suffix of the row link whose text is the new title, so the event
			// can be reopened by Click.
			string edit = Regex.Match(System.Net.WebUtility.HtmlDecode(list), "\\$(edit\\d+)'[^>]*>Paper boats<").Groups[1].Value;
			Click(browser, edit);
			Click(browser, "EditCnt$save");
			// Opening, saving and reopening the event checks that the editor text survives a round
			// trip; the pattern allows a newline just inside the textarea.
			Assert.Matches(">(\r?\n)?Text of X</textarea>", Click(browser, edit).Html);
			Assert.Equal("Paper boats", this.host.Run(typeof(AdminTests), nameof(AdminTests.EventTitles), new DateTime(2041, 3, 5), new DateTime(2041, 3, 6)));
		}

		[Fact]
		public void CalendarShowsAnEventReschedulesItAndSearches()
		{
			// Ninth hour of the tenth day of the current month, where the calendar tab opens.
			DateTime day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 10, 9, 0, 0);
			string id = (string)this.host.Run(typeof(OldPanelTests), nameof(Save), "Kite day", day, day.AddHours(2), null);
			this.host.Run(typeof(OldPanelTests), nameof(Save), "Tango night", day.AddDays(2), day.AddDays(2).AddHours(2), null);
			var browser = new Browser(this.host);
			browser.Get("/OldAdmin.aspx");
			// Argument "1" selects the calendar tab of the tab strip.
			Assert.Contains("title=\"Kite day\"", Click(browser, "eventsTabStrip", "1").Html);

			// A Move command carries the event ID and the new start and end as ticks; here
			// 09:00–11:00 on the 10th becomes 09:00–11:00 on the 11th.
			string html = Click(browser, "eventsScheduler", "Move:" + id + ":" + day.AddDays(1).Ticks + ":" + day.AddDays(1).AddHours(2).Ticks).Html;
			Assert.Contains(string.Format(AdminTests.Message("EventRescheduled_Success"), "Kite day"), html);
			Assert.Equal("Kite day", this.host.Run(typeof(AdminTests), nameof(AdminTests.EventTitles), day.AddDays(1), day.AddDays(1).AddHours(1)));
			// The old hour on the original day must now be empty.
			Assert.Equal("", this.host.Run(typeof(AdminTests), nameof(AdminTests.EventTitles), day, day.AddHours(1)));

			html = browser.Post(new Dictionary<string, string> { { browser.NameOf("searchField"), "Title" }, { browser.NameOf("searchWords"), "kite" }, { browser.NameOf("searchButton"), "Search" } }).Html;
			Assert.Contains("Filtered by Title ~ kite", html);
			Assert.Contains(">Kite day<", html);
			Assert.DoesNotContain("Tango night", html);
		}
	}

	/// <summary>The old panel's map settings; saving rewrites the site's Web.config, which restarts the site.</summary>
	public class OldPanelSettingsTests : IClassFixture<SiteFixture>
	{
		private readonly WebSite site;

		public OldPanelSettingsTests(SiteFixture fixture)
		{
			this.site = fixture.Site;
		}

		[Fact]
		public void MapSettingsModeSavesTheSettings()
		{
			var browser = new Browser(this.site.Host);
			browser.Get("/OldAdmin.aspx");
			// Switches the panel to its map settings view before the key field can be found by
			// NameOf.
			OldPanelTests.Click(browser, "geomappingSettingsView");
			string html = browser.Post(new Dictionary<string, string> { { browser.NameOf("googleMapsAPIKey"), "old-panel-key" }, { browser.NameOf("save"), "Save" } }).Html;
			Assert.Contains(AdminTests.Message("GeomappingSettingsUpdated_Success"), html);
			Assert.Contains("googleMapsAPIKey=\"old-panel-key\"", File.ReadAllText(Path.Combine(this.site.Directory, "Web.config")));
		}
	}
}
