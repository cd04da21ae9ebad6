/*
 * Checks what the events module reports to its host: its name, a non-empty title and description,
 * its two view controls, the control panel it creates, and its single RSS feed. Each of the feed's
 * three type names must resolve through Type.GetType to the expected provider, settings and view
 * types.
 */
using System;
using System.Linq;
using Telerik.Events.Rss;
using Telerik.Events.WebControls;
using Telerik.Events.WebControls.Admin;
using Telerik.Events.WebControls.Rss;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The host's view of the module.</summary>
	public class ModuleTests
	{
		[Fact]
		public void ModuleGivesItsNameControlsPanelAndFeed()
		{
			var module = new EventsModule();
			Assert.Equal("Events", module.Name);
			Assert.False(string.IsNullOrEmpty(module.Title));
			Assert.False(string.IsNullOrEmpty(module.Description));

			var controls = module.Controls;
			// Order counts here: the list view must come before the schedule view.
			Assert.Equal(new[] { typeof(EventsView), typeof(EventsScheduleView) }, controls.Select(c => c.ControlType));
			Assert.All(controls, c => Assert.False(string.IsNullOrEmpty(c.DisplayName)));
			Assert.IsType<EventsControlPanel>(module.CreateControlPanel(null));

			var feed = Assert.Single(module.GetRssProviders());
			Assert.Equal(typeof(RssChannelProvider), Type.GetType(feed.ProviderType));
			Assert.Equal(typeof(RssSettingsControl), Type.GetType(feed.SettingsControlType));
			Assert.Equal(typeof(RssViewControl), Type.GetType(feed.ViewControlType));
		}
	}
}
