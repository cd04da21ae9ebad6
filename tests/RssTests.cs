/*
 * Seeds events of given categories and publication windows inside the site, stores feed settings
 * as a dictionary in the site domain under Key, then fetches /Feed.aspx and reads item titles from
 * its RSS XML. The settings test posts /RssSettings.aspx and checks both the filter saved under
 * Key and what the page shows back. Titles are narrowed by suffix or category because other tests
 * add events to the same site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Telerik.Cms.Engine;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The events feed (Feed.aspx) and its settings page (RssSettings.aspx) on the example site.</summary>
	public class RssTests : IClassFixture<SiteFixture>
	{
		/// <summary>
		/// Domain data key shared by UseFilter, which writes it, and SavedFilter, which reads it.
		/// </summary>
		private const string Key = "RssFeed.Settings";
		private readonly SiteHost host;

		public RssTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>Saves a published event of a category, published and expiring the given days from now.</summary>
		public static void SaveEvent(string title, string category, int publishedDays, int expiresDays)
		{
			var manager = new EventsManager("Events");
			DateTime now = DateTime.Now;
			// Events start ten days ahead, so only their publication and expiry offsets differ.
			IContent item = EventsDataTests.SaveEvent(manager, title, now.AddDays(10), now.AddDays(11));
			item.SetMetaData(manager.PublicationDateField, now.AddDays(publishedDays));
			item.SetMetaData(manager.ExpirationDateField, now.AddDays(expiresDays));
			item.SetMetaData("Category", category);
			manager.Content.SaveContent(item);
		}

		/// <summary>Keeps feed settings of the given categories, as the settings page keeps them.</summary>
		public static void UseFilter(string filterExpr)
		{
			// The whole dictionary is replaced on each call; FilterExpr holds categories joined by
			// ';', and an empty string means all events.
			AppDomain.CurrentDomain.SetData(Key, new Dictionary<string, string>
			{
				{ "ProviderName", "" }, { "ItemUrl", "" }, { "ItemCount", "10" }, { "FilterExpr", filterExpr },
				{ "SyndicationType", "Full" }, { "SummarySettings", "Full;0;False;" },
			});
		}

		public static string SavedFilter()
		{
			return ((IDictionary<string, string>)AppDomain.CurrentDomain.GetData(Key))["FilterExpr"];
		}

		public static void CreateCategories(string[] names)
		{
			foreach (string name in names)
				new EventsManager("Events").Content.Provider.CreateCategory(name);
		}

		/// <summary>The titles of the feed's items, in order, with the given categories.</summary>
		private string[] FeedTitles(string filterExpr)
		{
			this.host.Run(typeof(RssTests), nameof(UseFilter), filterExpr);
			string xml = new Browser(this.host).Get("/Feed.aspx").Html;
			// Titles keep document order, which is the feed's item order.
			return XDocument.Parse(xml).Root.Element("channel").Elements("item").Select(i => (string)i.Element("title")).ToArray();
		}

		/// <summary>Whether the check box or radio button of a value is checked.</summary>
		private static bool IsChecked(string html, string value)
		{
			// Looks at the first input with that value; with no such input the match is empty and
			// the result is false.
			return Regex.Match(html, "<input[^>]*value=\"" + value + "\"[^>]*>").Value.Contains("checked=\"checked\"");
		}

		[Fact]
		public void FeedListsPublishedUnexpiredEventsNewestPublicationFirst()
		{
			this.host.Run(typeof(RssTests), nameof(SaveEvent), "Older talk", "RssTalks", -5, 100);
			this.host.Run(typeof(RssTests), nameof(SaveEvent), "Newer talk", "RssTalks", -1, 100);
			this.host.Run(typeof(RssTests), nameof(SaveEvent), "Expired talk", "RssTalks", -3, -1);
			string[] titles = this.FeedTitles("");
			// Publication one day ago sorts before five days ago, and the talk that expired
			// yesterday is left out.
			Assert.Equal(new[] { "Newer talk", "Older talk" }, titles.Where(t => t.EndsWith(" talk")));
		}

		[Fact]
		public void CategoryFilterKeepsEventsOfAnyChosenCategory()
		{
			this.host.Run(typeof(RssTests), nameof(SaveEvent), "Jazz night", "RssMusic", -2, 100);
			this.host.Run(typeof(RssTests), nameof(SaveEvent), "Chess club", "RssGames", -2, 100);
			// RssNone is a category no saved event has, so only the music event is kept.
			Assert.Equal(new[] { "Jazz night" }, this.FeedTitles("RssMusic;RssNone"));
		}

		[Fact]
		public void FeedWithNoEventsHasThePlaceholderItem()
		{
			// No event has RssNone, so the feed holds just one placeholder item titled with the
			// NoEventsSoFar message.
			Assert.Equal(new[] { AdminTests.Message("NoEventsSoFar") }, this.FeedTitles("RssNone"));
		}

		[Fact]
		public void SettingsSavedOnThePageComeBackAndShowInTheView()
		{
			// Cast to object so the array goes in as one argument instead of being spread over the
			// params array.
			this.host.Run(typeof(RssTests), nameof(CreateCategories), (object)new[] { "A", "B", "C" });
			var browser = new Browser(this.host);
			browser.Get("/RssSettings.aspx");
			string html = browser.Post(new Dictionary<string, string>
			{
				{ browser.NameOf("eventsFilter"), "chooseCategories" },
				{ browser.NameOf("categoriesList$0"), "A" },
				{ browser.NameOf("categoriesList$1"), "B" },
				{ browser.NameOf("syndicationType"), "Summary" },
				{ browser.NameOf("summaryLength"), "25" },
				{ browser.NameOf("singleEventsUrl"), "Default.aspx" },
				{ "save", "Save" },
			}).Html;
			// Reopening the URL selector shows the saved URL in the input whose name ends in
			// "$value"; the lookahead demands that name.
			Assert.Matches("<input(?=[^>]*name=\"[^\"]*\\$value\")[^>]*value=\"Default.aspx\"", OldPanelTests.Click(browser, "selectSingleEventsUrl").Html);
			// Checked categories A and B are saved joined by ';'.
			Assert.Equal("A;B", this.host.Run(typeof(RssTests), nameof(SavedFilter)));
			// The filter radio button and A and B are checked; C is not.
			Assert.Equal(new[] { true, true, true, false }, new[] { "chooseCategories", "A", "B", "C" }.Select(v => IsChecked(html, v)));
			Assert.Contains("<option selected=\"selected\" value=\"Summary\">", html);
			Assert.Contains("value=\"25\"", html);
			Assert.Contains("Events in the feed: A, B", html);
			Assert.Contains("Summary length (words): 25", html);

			html = browser.Post(new Dictionary<string, string>
			{
				{ browser.NameOf("eventsFilter"), "allEvents" },
				{ browser.NameOf("syndicationType"), "Full" },
				{ "save", "Save" },
			}).Html;
			// Choosing all events saves an empty filter.
			Assert.Equal("", this.host.Run(typeof(RssTests), nameof(SavedFilter)));
			Assert.Contains("Events in the feed: " + AdminTests.Message("AllEvents"), html);

			// A summary length that is not a number is saved as the default length.
			html = browser.Post(new Dictionary<string, string> { { browser.NameOf("eventsFilter"), "allEvents" }, { browser.NameOf("syndicationType"), "Summary" }, { browser.NameOf("summaryLength"), "many" }, { "save", "Save" } }).Html;
			Assert.Contains("Summary length (words): 100", html);
		}
	}
}
