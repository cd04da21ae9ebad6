using System;
using System.Collections;
using System.Collections.Generic;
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

		public static string Message(string key)
		{
			return new ResourceManager("Telerik.Events.Resources.Messages", typeof(EventsModule).Assembly).GetString(key);
		}

		/// <summary>Fills the new-event form and saves it; returns the page shown after.</summary>
		public static Response CreateEvent(Browser browser, string title, string start, string end, string publication = "2020-01-01", string street = "1 Main St", string category = "")
		{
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
			return string.Join(",", new EventsManager("Events").GetEvents(from, to, "").Cast<IEvent>().Select(e => e.EventTitle));
		}

		[Fact]
		public void AdminPageShowsThePanelWithItsViewsAndProvider()
		{
			string html = new Browser(this.host).Get("/Admin.aspx").Html;
			foreach (string key in new[] { "CommandPanel_EventsItems_Title", "Categories", "Tags", "Permissions", "Comments", "GeomappingSettings" })
				Assert.Contains(">" + Message(key) + "<", html);
			Assert.Contains("<option selected=\"selected\" value=\"Events\">Events</option>", html);
			Assert.Contains("schedulerViewCommand", html);
		}

		[Fact]
		public void NewEventFormCreatesAnEventThatListsAndEdits()
		{
			this.host.Run(typeof(RssTests), nameof(RssTests.CreateCategories), (object)new[] { "Concerts" });
			var browser = new Browser(this.host);
			Assert.Contains("<option value=\"Concerts\">Concerts</option>", browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemNew").Html);
			string list = CreateEvent(browser, "Jazz night", "2035-06-01 20:00", "2035-06-01 23:00", category: "Concerts").Html;
			Assert.Contains("Jazz night", list);
			Assert.Equal("Jazz night", this.host.Run(typeof(AdminTests), nameof(EventTitles), new DateTime(2035, 6, 1), new DateTime(2035, 6, 2)));

			string id = Regex.Match(list, "param=([0-9a-f-]{36})\">Jazz night").Groups[1].Value;
			browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemEdit&param=" + id);
			Assert.Contains("value=\"Jazz night\"", browser.Last.Html);
			Assert.Contains("value=\"1 Main St\"", browser.Last.Html);
			list = browser.Post(new Dictionary<string, string> { { browser.NameOf("Title"), "Jazz evening" }, { browser.NameOf("saveButton"), "Save" } }).Html;
			Assert.Contains("Jazz evening", list);
			Assert.Equal("Jazz evening", this.host.Run(typeof(AdminTests), nameof(EventTitles), new DateTime(2035, 6, 1), new DateTime(2035, 6, 2)));

			string preview = browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemPreview&param=" + id).Html;
			Assert.Contains("Jazz evening", preview);
			Assert.Contains(">Concerts<", preview);
			Assert.Contains("Version 2", browser.Get("/Admin.aspx?view=EventsItemsView/EventsItemHistory&param=" + id).Html);
		}

		[Fact]
		public void EditFormRefusesAStartAfterTheEndAndAnExpiredPublication()
		{
			var browser = new Browser(this.host);
			string html = CreateEvent(browser, "Backwards", "2036-01-02 10:00", "2036-01-01 10:00").Html;
			Assert.Contains(Message("EventStartSmallerThanEventEnd"), html);
			html = CreateEvent(browser, "Expired", "2036-01-01 10:00", "2036-01-01 12:00", "2099-06-01").Html;
			Assert.Contains(Message("PublicationDateSmallerThanExpirationDate"), html);
			Assert.Equal("", this.host.Run(typeof(AdminTests), nameof(EventTitles), new DateTime(2036, 1, 1), new DateTime(2036, 1, 3)));
		}
	}
}
