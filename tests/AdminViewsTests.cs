/*
 * Exercises the admin panel's categories, tags, permissions and comments views on one shared site.
 * Events and provider flags are set by running SaveEvent or SetProviderOptions through the site
 * host, while the Browser fills the views' forms and follows their postbacks. Click finds a
 * postback link in the last page with a regex and posts its target and argument back, which is how
 * the category and tag links open the filtered events list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Telerik.Cms.Engine;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The categories, tags, permissions and comments views of the admin panel.</summary>
	public class AdminViewsTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public AdminViewsTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		/// <summary>Saves an event in a category with a tag; returns its ID.</summary>
		public static string SaveEvent(string title, string category, string tag)
		{
			var manager = new EventsManager("Events");
			// Every event from this helper falls in the same fixed two-day range; a null tag
			// leaves the item untagged.
			IContent item = EventsDataTests.SaveEvent(manager, title, new DateTime(2040, 1, 1), new DateTime(2040, 1, 2), tag);
			item.SetMetaData("Category", category);
			// Saved a second time because the category is set after the helper's own save.
			manager.Content.SaveContent(item);
			return item.ID.ToString();
		}

		public static void SetProviderOptions(bool allowComments, bool allowWorkflow)
		{
			ContentProvider provider = new ContentManager("Events").Provider;
			// The provider's flags are changed in place; the workflow test restores them, since
			// the other tests here share the site.
			provider.AllowComments = allowComments;
			provider.AllowWorkflow = allowWorkflow;
		}

		/// <summary>Clicks the link button (or list item) of the last page whose postback matches the pattern.</summary>
		private static string Click(Browser browser, string pattern)
		{
			Match m = Regex.Match(browser.Last.Html, pattern);
			Assert.True(m.Success, "No " + pattern);
			// Group 2 of the pattern is sent as the event argument and group 1 as the postback
			// target.
			return browser.Post(new Dictionary<string, string> { { "__EVENTARGUMENT", m.Groups[2].Value } }, m.Groups[1].Value).Html;
		}

		[Fact]
		public void CategoryAndTagOpenTheEventsListFilteredToThem()
		{
			var browser = new Browser(this.host);
			browser.Get("/Admin.aspx?view=CategoriesView");
			browser.Post(new Dictionary<string, string> { { browser.NameOf("categoryName"), "Workshops" }, { browser.NameOf("addCategory"), "Add" } });
			this.host.Run(typeof(AdminViewsTests), nameof(SaveEvent), "Kiln basics", "Workshops", "pottery");
			this.host.Run(typeof(AdminViewsTests), nameof(SaveEvent), "Glaze lab", "Workshops", "pottery");
			this.host.Run(typeof(AdminViewsTests), nameof(SaveEvent), "Open talk", "", "speech");

			browser.Get("/Admin.aspx?view=CategoriesView");
			// The lazy match takes the first link after the Workshops entry whose target ends in
			// open and a number; its argument is empty.
			string categoryList = Click(browser, "value=\"Workshops\"[\\s\\S]*?__doPostBack\\(&#39;([^&]+open\\d+)&#39;,&#39;()");
			browser.Get("/Admin.aspx?view=TagsView");
			// The tag link's argument is a number, and its text carries the count, two, of events
			// with that tag.
			string tagList = Click(browser, "__doPostBack\\(&#39;([^&]+tags)&#39;,&#39;(\\d+)&#39;\\)\">pottery \\(2\\)");
			foreach (string list in new[] { categoryList, tagList })
			{
				Assert.Contains(">Kiln basics<", list);
				Assert.Contains(">Glaze lab<", list);
				// Open talk has no category and a different tag, so neither list may show it.
				Assert.DoesNotContain("Open talk", list);
			}
		}

		[Fact]
		public void CommentsViewListsAVisitorsCommentAndKeepsItsEdit()
		{
			string id = (string)this.host.Run(typeof(AdminViewsTests), nameof(SaveEvent), "Raku firing", "", null);
			var browser = new Browser(this.host);
			browser.Get("/Comment.aspx?CntItem=" + id);
			browser.Post(new Dictionary<string, string> { { "author", "Ann" }, { "text", "Great class" }, { "post", "Post" } });

			string list = browser.Get("/Admin.aspx?view=CommentsView").Html;
			Assert.Contains(">Great class<", list);
			Assert.Contains("param=" + id + "\">Raku firing<", list);
			// The href is HTML-encoded in the page, so it is decoded before it is requested.
			browser.Get(WebUtility.HtmlDecode(Regex.Match(list, "href=\"([^\"]+EventsCommentsEdit[^\"]+)\"").Groups[1].Value));
			list = browser.Post(new Dictionary<string, string> { { browser.NameOf("commentText"), "Great class, again" }, { browser.NameOf("saveButton"), "Save" } }).Html;
			Assert.Contains("The comment was saved.", list);
			Assert.Contains(">Great class, again<", list);
		}

		[Fact]
		public void CommentsViewAndWorkflowTemplateFollowTheProvider()
		{
			var browser = new Browser(this.host);
			Assert.DoesNotContain("workflowNote", browser.Get("/Admin.aspx?view=PermissionsView").Html);
			this.host.Run(typeof(AdminViewsTests), nameof(SetProviderOptions), false, true);
			try
			{
				string html = browser.Get("/Admin.aspx?view=PermissionsView").Html;
				Assert.Contains("workflowNote", html);
				Assert.DoesNotContain(">" + AdminTests.Message("Comments") + "<", html);
			}
			finally
			{
				// Turns comments back on and workflow off, the state that this test's first
				// assertion and the comments test rely on.
				this.host.Run(typeof(AdminViewsTests), nameof(SetProviderOptions), true, false);
			}
		}
	}
}
