/*
 * Checks the public page's calendar. Events are stored by running PublicTests.SaveEvent through
 * the site host, and the page is then fetched. Only the part from the schedule view onward is
 * searched, so the list above it cannot satisfy the assertions. A postback to the calendar's Next
 * link moves it a month ahead, and a detail link is then followed to the event's page.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The public calendar of events on the example site's public page.</summary>
	public class CalendarTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public CalendarTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>The calendar's part of the public page (it follows the list).</summary>
		private static string CalendarOf(string html)
		{
			// Everything from the schedule view's id to the end of the page; the list comes before
			// it.
			return html.Substring(html.IndexOf("id=\"EventsScheduleView\"", StringComparison.Ordinal));
		}

		private void Save(string title, DateTime start, bool published = true)
		{
			// Each event lasts two hours and is published from 60 days before its start until 60
			// days after, so events in this month and the next are live today.
			this.host.Run(typeof(PublicTests), nameof(PublicTests.SaveEvent), title, start, start.AddHours(2), start.AddDays(-60), start.AddDays(60), published);
		}

		[Fact]
		public void CalendarShowsTheMonthsPublishedEventsWithDetailLinks()
		{
			DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			this.Save("Opening gala", month.AddDays(9).AddHours(19));
			this.Save("Closing gala", month.AddDays(19).AddHours(19));
			// Unpublished, so it must stay off the calendar even though it falls in the month.
			this.Save("Secret gala", month.AddDays(14).AddHours(19), false);
			this.Save("Spring gala", month.AddMonths(1).AddDays(19).AddHours(19));
			var browser = new Browser(this.host);
			string calendar = CalendarOf(browser.Get("/Default.aspx").Html);
			Assert.Matches("<a[^>]*href=\"[^\"]*CntItem=[0-9a-f-]{36}[^\"]*\"[^>]*>Opening gala</a>", calendar);
			Assert.Matches("<a[^>]*href=\"[^\"]*CntItem=[0-9a-f-]{36}[^\"]*\"[^>]*>Closing gala</a>", calendar);
			Assert.DoesNotContain("Secret gala", calendar);
			Assert.DoesNotContain("Spring gala", calendar);

			// Next is the argument that the month link posts; its target is read from the
			// calendar's own markup.
			calendar = CalendarOf(browser.Post(new Dictionary<string, string> { { "__EVENTARGUMENT", "Next" } }, NextTarget(calendar)).Html);
			Assert.Contains(">Spring gala</a>", calendar);
			Assert.DoesNotContain("Opening gala", calendar);

			string details = Regex.Match(calendar, "href=\"([^\"]*)\"[^>]*>Spring gala<").Groups[1].Value;
			Assert.Contains("Spring gala Street", browser.Get(System.Net.WebUtility.HtmlDecode(details)).Html);
		}

		private static string NextTarget(string html)
		{
			// Quotes may be raw or HTML-encoded, and either form matches.
			Match m = Regex.Match(html, "__doPostBack\\((?:'|&#39;)([^'&]*)(?:'|&#39;),(?:'|&#39;)Next(?:'|&#39;)\\)");
			Assert.True(m.Success, "No link to the next month.");
			return m.Groups[1].Value;
		}
	}
}
