/*
 * Checks the EventsView designer page. Ticking its boxes and posting Apply changes which events
 * the public list shows, and the create link depends on the current user's rights. Rights are
 * overridden by running SetUserRights through the site host, and each test puts the shared site
 * back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telerik.Security.Permissions;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The EventsView's designer on the example site's designer page.</summary>
	public class DesignerTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public DesignerTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		public static void SetUserRights(int? rights)
		{
			// A null value removes the override.
			GlobalPermission.CurrentUserRightsOverride = rights;
		}

		/// <summary>Whether the designer's time checkbox is ticked on the page.</summary>
		private static bool Ticked(string html, string id)
		{
			// Matches the input whose id ends in an underscore and the given name, since control
			// ids carry a prefix before it.
			Match box = Regex.Match(html, "<input[^>]*id=\"[^\"]*_" + id + "\"[^>]*>");
			Assert.True(box.Success, "No checkbox " + id);
			return box.Value.Contains("checked=\"checked\"");
		}

		[Fact]
		public void UntickingPastLeavesPastEventsOutOfTheListAndStaysUnticked()
		{
			DateTime now = DateTime.Now;
			// One event ended days ago and the other starts in a few days; both are published now,
			// so only the past setting separates them.
			this.host.Run(typeof(PublicTests), nameof(PublicTests.SaveEvent), "Old meetup", now.AddDays(-5), now.AddDays(-4), now.AddDays(-10), now.AddDays(100), true);
			this.host.Run(typeof(PublicTests), nameof(PublicTests.SaveEvent), "Coming meetup", now.AddDays(4), now.AddDays(5), now.AddDays(-10), now.AddDays(100), true);
			var browser = new Browser(this.host);
			try
			{
				string html = browser.Get("/Designer.aspx").Html;
				Assert.Contains("lnkCreateAnEvent", html);
				string target = System.Text.RegularExpressions.Regex.Match(html, "top.location = (?:'|&#39;)([^'&]*)").Groups[1].Value;
				Assert.Contains("viewCommands", new Browser(this.host).Get("/" + target).Html);
				Assert.True(Ticked(html, "pastItems"));
				// Browsers send only ticked boxes, so leaving pastItems out of the post unticks
				// it.
				browser.Post(new Dictionary<string, string>
				{
					[browser.NameOf("currentItems")] = "on",
					[browser.NameOf("futureItems")] = "on",
					["apply"] = "Apply"
				});
				string list = browser.Get("/Default.aspx").Html;
				// Only the list part before the calendar is checked.
				list = list.Substring(0, list.IndexOf("id=\"EventsScheduleView\"", StringComparison.Ordinal));
				Assert.DoesNotContain("Old meetup", list);
				Assert.Contains("Coming meetup", list);

				html = browser.Get("/Designer.aspx").Html;
				Assert.False(Ticked(html, "pastItems"));
				Assert.True(Ticked(html, "currentItems"));
				Assert.True(Ticked(html, "futureItems"));
			}
			finally
			{
				// Restores the designer setting for the other tests on this site.
				this.host.Run(typeof(PublicTests), nameof(PublicTests.ShowAll));
			}
		}

		[Fact]
		public void CreateLinkIsHiddenWithoutModifyRights()
		{
			// View and create rights without modify rights.
			this.host.Run(typeof(DesignerTests), nameof(SetUserRights), CrudRights.View | CrudRights.Create);
			try
			{
				string html = new Browser(this.host).Get("/Designer.aspx").Html;
				Assert.Contains("pastItems", html);
				Assert.DoesNotContain("lnkCreateAnEvent", html);
			}
			finally
			{
				// The array makes the single null reach SetUserRights as its argument instead of
				// standing for the whole argument list.
				this.host.Run(typeof(DesignerTests), nameof(SetUserRights), new object[] { null });
			}
		}
	}
}
