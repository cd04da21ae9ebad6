/*
 * Tests the admin scheduler view at SchedulerUrl. Save and Stored run inside the site through
 * SiteHost.Run: Save seeds an event and returns "eventId contentId", which SaveIn splits, and
 * Stored reads back the content item's start and end metadata and what GetEvents finds. Click
 * loads the scheduler fresh and posts one grid command as the postback argument, so each command
 * starts from the current month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.Cms.Engine;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The admin scheduler view: month grid, side calendar, reschedule, delete and search.</summary>
	public class SchedulerTests : IClassFixture<SiteFixture>
	{
		private const string SchedulerUrl = "/Admin.aspx?view=EventsItemsView/EventsSchedulerView";
		private readonly SiteHost host;

		public SchedulerTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>A day of the current month, where the scheduler opens.</summary>
		private static DateTime Day(int day, int hour = 0)
		{
			// Throws for a day past the month's end; these tests use days up to 21, which every
			// month has. Day(10, 9) is 09:00 on the 10th.
			return new DateTime(DateTime.Today.Year, DateTime.Today.Month, day, hour, 0, 0);
		}

		/// <summary>Saves an event; returns "eventId contentId".</summary>
		public static string Save(string title, DateTime start, DateTime end)
		{
			var manager = new EventsManager("Events");
			IContent item = EventsDataTests.SaveEvent(manager, title, start, end);
			// The event ID and the content item ID differ: grid commands take the event ID, Stored
			// takes the content ID.
			return manager.GetEventByContentId(item.ID).ID + " " + item.ID;
		}

		/// <summary>"start|end" of the content item, then of the event that GetEvents finds.</summary>
		public static string Stored(Guid contentId, DateTime from, DateTime to)
		{
			var manager = new EventsManager("Events");
			IContent item = manager.Content.GetContent(contentId);
			IEvent found = manager.GetEvents(from, to, "").Cast<IEvent>().FirstOrDefault(e => e.ContentID == contentId);
			// Gives "start|end; start|end", with "no item" or "no event" for a missing half; after
			// a delete it is "no item; no event".
			return (item == null ? "no item" : item.GetMetaData(manager.EventStartField) + "|" + item.GetMetaData(manager.EventEndField)) + "; " + (found == null ? "no event" : found.Start + "|" + found.End);
		}

		/// <summary>Opens the scheduler and clicks a command of its grid (the postback the link sends).</summary>
		private static string Click(Browser browser, string argument)
		{
			browser.Get(SchedulerUrl);
			string html = System.Net.WebUtility.HtmlDecode(browser.Last.Html);
			// The command must appear quoted in the page, so the grid must offer it for this
			// event.
			Assert.Contains("'" + argument + "'", html);
			// The postback target is the form name ending in "eventsScheduler".
			string target = Regex.Match(html, "__doPostBack\\('([^']*eventsScheduler)'").Groups[1].Value;
			return browser.Post(new Dictionary<string, string> { { "__EVENTARGUMENT", argument } }, target).Html;
		}

		private string[] SaveIn(string title, DateTime start, DateTime end)
		{
			return ((string)this.host.Run(typeof(SchedulerTests), nameof(Save), title, start, end)).Split(' ');
		}

		[Fact]
		public void MovingAnEventStoresItsNewTimes()
		{
			string[] ids = SaveIn("Board meeting", Day(10, 9), Day(10, 11));
			DateTime start = Day(11, 9), end = Day(11, 11);
			// Moves the event by one day, from the 10th to the 11th, both at 09:00–11:00.
			string html = Click(new Browser(this.host), "Move:" + ids[0] + ":" + start.Ticks + ":" + end.Ticks);
			Assert.Contains(string.Format(AdminTests.Message("EventRescheduled_Success"), "Board meeting"), html);
			string expected = start + "|" + end;
			// Both the item's metadata and the event found between the 11th and 12th must carry
			// the new times.
			Assert.Equal(expected + "; " + expected, this.host.Run(typeof(SchedulerTests), nameof(Stored), new Guid(ids[1]), Day(11), Day(12)));
		}

		[Fact]
		public void DeletingAnEventRemovesItAndItsItem()
		{
			string[] ids = SaveIn("Old fair", Day(20, 9), Day(20, 11));
			string html = Click(new Browser(this.host), "Delete:" + ids[0]);
			Assert.Contains(string.Format(AdminTests.Message("EventDeleted_Success"), "Old fair"), html);
			Assert.Equal("no item; no event", this.host.Run(typeof(SchedulerTests), nameof(Stored), new Guid(ids[1]), Day(20), Day(21)));
		}

		[Fact]
		public void SideCalendarMarksDaysWithEvents()
		{
			SaveIn("Lecture", Day(14, 9), Day(14, 11));
			string html = new Browser(this.host).Get(SchedulerUrl).Html;
			// Finds the side calendar cell of a day by its link text; group 1 holds the cell's
			// class when it has one.
			Func<int, Match> cell = day => Regex.Match(html, "<td (?:class=\"(\\w*)\" )?align=\"center\"[^>]*>\\s*<a [^>]*eventsSchedulerDateSelector[^>]*>" + day + "</a>");
			Assert.Equal("eventDate", cell(14).Groups[1].Value);
			// Day 15 has no event here, so its cell must exist with no class attribute.
			Assert.True(cell(15).Success && !cell(15).Groups[1].Success);
		}

		[Fact]
		public void SearchWithWordsListsMatchingEventsOnly()
		{
			SaveIn("Tango evening", new DateTime(2040, 2, 1, 20, 0, 0), new DateTime(2040, 2, 1, 22, 0, 0));
			SaveIn("Salsa night", new DateTime(2040, 2, 2, 20, 0, 0), new DateTime(2040, 2, 2, 22, 0, 0));
			var browser = new Browser(this.host);
			Func<string, string> search = words =>
			{
				browser.Get(SchedulerUrl);
				return browser.Post(new Dictionary<string, string> { { browser.NameOf("searchField"), "Title" }, { browser.NameOf("searchWords"), words }, { browser.NameOf("searchButton"), "Search" } }).Html;
			};
			string list = search("tango");
			Assert.Contains(">Tango evening<", list);
			Assert.DoesNotContain("Salsa night", list);
			// An empty search leaves the browser on the scheduler URL, showing the scheduler
			// instead of an items table.
			string same = search("");
			Assert.Equal(SchedulerUrl, browser.Url);
			Assert.Contains("eventsScheduler", same);
			Assert.DoesNotContain("itemsTable", same);
		}
	}
}
