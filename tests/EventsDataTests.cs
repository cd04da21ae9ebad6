/*
 * Tests EventsManager directly. Each public static method stores and reads events with it and
 * makes its assertions, and a matching Fact hands that method to the site host's Run so that it
 * works on the site's data and configuration. SiteFixture creates one example site per test class
 * and disposes it after that class's tests. Each scenario uses its own year, so events left by the
 * others never enter its date ranges.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web.Configuration;
using Telerik.Cms.Engine;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The example site, shared by the tests of one class.</summary>
	public class SiteFixture : IDisposable
	{
		public WebSite Site { get; } = new WebSite();

		public void Dispose()
		{
			this.Site.Dispose();
		}
	}

	/// <summary>Events through EventsManager, as the views use it, from the example site's configuration.</summary>
	public class EventsDataTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;
		private readonly WebSite site;

		public EventsDataTests(SiteFixture fixture)
		{
			this.site = fixture.Site;
			this.host = fixture.Site.Host;
		}

		/// <summary>Saves a published content item with a title and event times.</summary>
		public static IContent SaveEvent(EventsManager manager, string title, DateTime start, DateTime end, string tag = null)
		{
			// The item is published so that the queries below see it; the manager decides which
			// metadata fields hold the start and the end.
			IContent item = manager.Content.CreateContent();
			item.SetMetaData("Title", title);
			item.SetMetaData(manager.EventStartField, start);
			item.SetMetaData(manager.EventEndField, end);
			item.Status = ContentStatus.Published;
			if (tag != null)
				item.Tags.Add(tag);
			manager.Content.SaveContent(item);
			return item;
		}

		private static string Titles(IList events)
		{
			return string.Join(",", events.Cast<IEvent>().Select(e => e.EventTitle));
		}

		public static void SavedItemShowsInOverlappingRange()
		{
			var manager = new EventsManager("Events");
			SaveEvent(manager, "Concert", new DateTime(2030, 3, 10, 20, 0, 0), new DateTime(2030, 3, 10, 23, 0, 0));
			// The concert runs 20:00 to 23:00; a range starting at 22:00 overlaps its last hour
			// and returns it, while the next day's range does not.
			Assert.Equal("Concert", Titles(manager.GetEvents(new DateTime(2030, 3, 10, 22, 0, 0), new DateTime(2030, 3, 11), "")));
			Assert.Equal("", Titles(manager.GetEvents(new DateTime(2030, 3, 11), new DateTime(2030, 3, 12), "")));
		}

		[Fact]
		public void SavedItemShowsInOverlappingRangeOnly()
		{
			this.host.Run(typeof(EventsDataTests), nameof(SavedItemShowsInOverlappingRange));
		}

		public static void SortsAndNarrows()
		{
			var manager = new EventsManager(null);
			DateTime day = new DateTime(2031, 5, 1);
			SaveEvent(manager, "Bravo", day.AddHours(9), day.AddHours(10), "music");
			// Alpha is saved as published and then turned into a draft, so only the status filter
			// below drops it.
			IContent draft = SaveEvent(manager, "Alpha", day.AddHours(11), day.AddHours(12));
			draft.Status = ContentStatus.Draft;
			manager.Content.SaveContent(draft);
			// With no sort, Bravo at 9:00 comes before Alpha at 11:00, which is start order.
			Assert.Equal("Bravo,Alpha", Titles(manager.GetEvents(day, day.AddDays(1), "")));
			Assert.Equal("Alpha,Bravo", Titles(manager.GetEvents(day, day.AddDays(1), "EventTitle")));
			// Descending start puts Alpha, at 11:00, first.
			Assert.Equal("Alpha,Bravo", Titles(manager.GetEvents(day, day.AddDays(1), "Start DESC")));
			Assert.Equal("Bravo", Titles(manager.GetEvents(day, day.AddDays(1), "", "music")));
			// The draft is left out only when the published status is asked for.
			Assert.Equal("Bravo", Titles(manager.GetEvents(day, day.AddDays(1), "", ContentStatus.Published)));
			manager.FilterExpression = new Telerik.Cms.Engine.ContentViewFiltering.ContentFilterStatement("Title", "alp", Telerik.Cms.Engine.ContentViewFiltering.ContentFilter.Condition.Contains, Telerik.Cms.Engine.ContentViewFiltering.ContentFilter.JoinType.And).ToString();
			// The expected result shows that the Contains condition matches the lower-case
			// fragment against Alpha.
			Assert.Equal("Alpha", Titles(manager.GetEvents(day, day.AddDays(1), "", "")));
		}

		[Fact]
		public void GetEventsSortsAndNarrowsByTagStatusAndFilter()
		{
			this.host.Run(typeof(EventsDataTests), nameof(SortsAndNarrows));
		}

		public static void FindsAndDeletes()
		{
			var manager = new EventsManager("Events");
			IContent kept = SaveEvent(manager, "Kept item", new DateTime(2032, 1, 1), new DateTime(2032, 1, 2));
			IContent gone = SaveEvent(manager, "Gone item", new DateTime(2032, 1, 1), new DateTime(2032, 1, 2));
			IEvent keptEvent = manager.GetEventByContentId(kept.ID);
			Assert.Equal("Kept item", manager.GetEvent(keptEvent.ID).EventTitle);
			// The event wraps the very content item object that SaveEvent returned.
			Assert.Same(kept, keptEvent.ContentItem);

			// With false the event goes but its content item stays; with true, below, both go.
			manager.DeleteEvent(keptEvent.ID, false);
			Assert.Null(manager.GetEvent(keptEvent.ID));
			Assert.NotNull(manager.Content.GetContent(kept.ID));

			manager.DeleteEvent(manager.GetEventByContentId(gone.ID), true);
			Assert.Null(manager.GetEventByContentId(gone.ID));
			Assert.Null(manager.Content.GetContent(gone.ID));
		}

		[Fact]
		public void GetEventFindsAndDeleteEventKeepsOrRemovesTheItem()
		{
			this.host.Run(typeof(EventsDataTests), nameof(FindsAndDeletes));
		}

		public static string SaveSettings()
		{
			var manager = new EventsManager("");
			Assert.Equal("Events", manager.Content.Provider.Name);
			Assert.True(manager.SaveGeomappingSettings("gkey", "/g?key=", "ykey", "/y?appid=", "/live"));
			// Read inside the site, whose application path holds its Web.config.
			return File.ReadAllText(Path.Combine(System.Web.HttpRuntime.AppDomainAppPath, "Web.config"));
		}

		[Fact]
		public void SaveGeomappingSettingsWritesTheSiteConfiguration()
		{
			string config = (string)this.host.Run(typeof(EventsDataTests), nameof(SaveSettings));
			// Rewriting Web.config restarts the site, so the site is restarted before further use,
			// and a data scenario is run to show that it still works.
			this.site.Restart();
			this.site.Host.Run(typeof(EventsDataTests), nameof(FindsAndDeletes));
			foreach (string value in new[] { "\"gkey\"", "\"/g?key=\"", "\"ykey\"", "\"/y?appid=\"", "\"/live\"" })
				Assert.Contains(value, config);
		}
	}
}
