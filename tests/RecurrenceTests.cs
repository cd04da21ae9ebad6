/*
 * Opens /Recurrence.aspx, checks that weekly frequency is checked and described, then posts the
 * frequency radio group as daily with Apply, expecting the rule text and the description to switch
 * to daily.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>The recurring rule selector on its example page.</summary>
	public class RecurrenceTests : IClassFixture<SiteFixture>
	{
		private readonly SiteHost host;

		public RecurrenceTests(SiteFixture fixture)
		{
			this.host = fixture.Site.Host;
		}

		[Fact]
		public void SelectorShowsTheRuleAndGivesTheCheckedFrequency()
		{
			var browser = new Browser(this.host);
			string html = browser.Get("/Recurrence.aspx").Html;
			// The checked attribute may come before or after the value, so both orders are
			// accepted.
			Assert.Matches("value=\"weeklyFrequency\"[^>]*checked=\"checked\"|checked=\"checked\"[^>]*value=\"weeklyFrequency\"", html);
			Assert.Contains("Every week", html);
			Assert.DoesNotContain("Every day", html);

			// The radio group's form name is the first name attribute ending in "frequency".
			string group = Regex.Match(html, "name=\"([^\"]*frequency)\"").Groups[1].Value;
			html = browser.Post(new Dictionary<string, string> { { group, "dailyFrequency" }, { browser.NameOf("apply"), "Apply" } }).Html;
			Assert.Contains("Rule: FREQ=DAILY", html);
			Assert.Contains("Every day", html);
			Assert.DoesNotContain("Every week", html);
		}
	}
}
