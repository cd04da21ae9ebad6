/*
 * Seeds events inside the site with start, end, publication and expiry offsets from now and a
 * status, then reads /Default.aspx to check which events the list and the details page show. A
 * filter expression reaches the list through the site domain's "EventsView.FilterExpression" data,
 * set by ShowCurrentAndFutureOnly and cleared by ShowAll; both run inside the site through
 * SiteHost.Run.
 */
using System;
using System.Text.RegularExpressions;
using Telerik.Cms.Engine;
using Telerik.Events.WebControls;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The public list and details of events on the example site's public page.</summary>
	public class PublicTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public PublicTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		public static void SaveEvent(string title, DateTime start, DateTime end, DateTime publication, DateTime expiration, bool published)
		{
			var manager = new EventsManager("Events");
			IContent item = EventsDataTests.SaveEvent(manager, title, start, end);
			item.SetMetaData(manager.PublicationDateField, publication);
			item.SetMetaData(manager.ExpirationDateField, expiration);
			// The street is derived from the title, so the details test can look for "Book fair
			// Street".
			item.SetMetaData(manager.StreetField, title + " Street");
			item.Status = published ? ContentStatus.Published : ContentStatus.Draft;
			manager.Content.SaveContent(item);
		}

		public static void ShowCurrentAndFutureOnly()
		{
			var view = new EventsView { ID = "EventsView" };
			// Arguments stand for past, current and future; the getters confirm past is off and
			// the other two are on.
			view.SetFilterExpression(false, true, true);
			Assert.False(view.GetShowPastEvents());
			Assert.True(view.GetShowCurrentEvents());
			Assert.True(view.GetShowFutureEvents());
			// Stored in the domain data of the site, since this method runs there through
			// SiteHost.Run.
			AppDomain.CurrentDomain.SetData("EventsView.FilterExpression", view.FilterExpression);
		}

		public static void ShowAll()
		{
			AppDomain.CurrentDomain.SetData("EventsView.FilterExpression", null);
		}

		/// <summary>
		/// All offsets are days from now; by default the event was published ten days ago, expires
		/// in 100 days and has Published status.
		/// </summary>
		private void Save(string title, int startDays, int endDays, int publishedDays = -10, int expiresDays = 100, bool published = true)
		{
			DateTime now = DateTime.Now;
			this.host.Run(typeof(PublicTests), nameof(SaveEvent), title, now.AddDays(startDays), now.AddDays(endDays), now.AddDays(publishedDays), now.AddDays(expiresDays), published);
		}

		/// <summary>The part of the public page that the events list renders (the calendar follows it).</summary>
		private static string ListOf(string html)
		{
			// Cuts the page at the schedule view so titles in the calendar do not count; Substring
			// throws if that id is missing.
			return html.Substring(0, html.IndexOf("id=\"EventsScheduleView\"", StringComparison.Ordinal));
		}

		[Fact]
		public void ListShowsPublishedUnexpiredEventsAndTheTimesThePageSets()
		{
			this.Save("Past fair", -5, -4);
			this.Save("Current fair", -1, 1);
			this.Save("Future fair", 4, 5);
			// Expired yesterday, so hidden although its dates are in the future.
			this.Save("Expired fair", 4, 5, -10, -1);
			// Publication date three days ahead, so not yet shown.
			this.Save("Unpublished fair", 4, 5, 3, 100);
			this.Save("Draft fair", 4, 5, -10, 100, false);
			var browser = new Browser(this.host);
			string html = ListOf(browser.Get("/Default.aspx").Html);
			foreach (string shown in new[] { "Past fair", "Current fair", "Future fair" })
				Assert.Contains(shown, html);
			foreach (string hidden in new[] { "Expired fair", "Unpublished fair", "Draft fair" })
				Assert.DoesNotContain(hidden, html);

			this.host.Run(typeof(PublicTests), nameof(ShowCurrentAndFutureOnly));
			try
			{
				html = ListOf(browser.Get("/Default.aspx").Html);
				Assert.DoesNotContain("Past fair", html);
				Assert.Contains("Current fair", html);
				Assert.Contains("Future fair", html);
			}
			finally
			{
				// Clearing in finally leaves later tests on the same site seeing all events even
				// when an assertion fails.
				this.host.Run(typeof(PublicTests), nameof(ShowAll));
			}
		}

		[Fact]
		public void DetailsOfOneEventShowItsTitleAndAddress()
		{
			this.Save("Book fair", 10, 11);
			var browser = new Browser(this.host);
			// Finds the link with a CntItem query whose text is the title; HtmlDecode turns
			// encoded ampersands in the href back into '&'.
			string url = Regex.Match(browser.Get("/Default.aspx").Html, "href=\"([^\"]*CntItem=[^\"]*)\">Book fair<").Groups[1].Value;
			Assert.NotEqual("", url);
			string html = ListOf(browser.Get(System.Net.WebUtility.HtmlDecode(url)).Html);
			Assert.Contains("Book fair Street", html);
			// The details page shows only this event, not others such as "Current fair" that
			// another test may have saved on the same site.
			Assert.DoesNotContain("Current fair", html);
		}
	}
}
