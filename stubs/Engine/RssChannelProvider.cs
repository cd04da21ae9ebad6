// Stand-in for the host content-management system that loads the module: the base of the feed
// providers that feed a provider's content items. Not the host's code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Telerik.Cms.Engine.ContentViewFiltering;
using Telerik.Framework.Rss;
using Telerik.Rss;

namespace Telerik.Cms.Engine
{
	/// <summary>
	/// Feeds the content of one provider. Settings: ProviderName, ItemUrl, ItemCount, FilterExpr
	/// (category names, ";" separated), SyndicationType, SummarySettings, SortExpr.
	/// </summary>
	public abstract class RssChannelProvider : IFilterableContentControl
	{
		private ContentFilterBuilder filterBuilder;

		public abstract string Name { get; }
		public abstract string Description { get; }
		public abstract string ContentItemKey { get; }
		public abstract string ContentProviderKey { get; }
		protected abstract string GetDefaultContentProvider();

		public string ProviderName { get; private set; }
		public string ItemUrl { get; private set; }
		public int ItemCount { get; private set; }
		public string KeyFilterExpression { get; private set; }
		public SyndicationType SyndicationType { get; private set; }
		public SummarySettings SummarySettings { get; private set; }
		public string SortExpression { get; private set; }

		/// <summary>The statements that select the feed's items.</summary>
		public string FilterExpression { get; set; }

		protected ContentFilterBuilder FilterBuilder
		{
			get { return this.filterBuilder ?? (this.filterBuilder = new ContentFilterBuilder(this)); }
		}

		public virtual void Initialize(IDictionary<string, string> settings)
		{
			string value;
			this.ProviderName = settings.TryGetValue("ProviderName", out value) && !string.IsNullOrEmpty(value) ? value : this.GetDefaultContentProvider();
			this.ItemUrl = settings.TryGetValue("ItemUrl", out value) ? value : string.Empty;
			this.ItemCount = settings.TryGetValue("ItemCount", out value) && !string.IsNullOrEmpty(value) ? int.Parse(value, CultureInfo.InvariantCulture) : 10;
			this.KeyFilterExpression = settings.TryGetValue("FilterExpr", out value) ? value : null;
			this.SyndicationType = settings.TryGetValue("SyndicationType", out value) && !string.IsNullOrEmpty(value) ? (SyndicationType)Enum.Parse(typeof(SyndicationType), value) : SyndicationType.Full;
			this.SummarySettings = settings.TryGetValue("SummarySettings", out value) && !string.IsNullOrEmpty(value) ? SummarySettings.Parse(value) : SummarySettings.Default;
			this.SortExpression = settings.TryGetValue("SortExpr", out value) ? value : string.Empty;
			this.FilterExpression = string.Empty;
		}

		/// <summary>The published items that pass the filter, sorted and counted as set.</summary>
		public virtual IList<RssItem> GetRssItems(NameValueCollection query)
		{
			ContentManager manager = new ContentManager(this.ProviderName);
			IEnumerable<IContent> items = ContentSorter.Sort(manager.GetContent(null, ContentStatus.Published, manager.GetFilter(this.FilterExpression)), this.SortExpression);
			return items.Take(this.ItemCount).Select(this.CreateItem).ToList();
		}

		private RssItem CreateItem(IContent content)
		{
			RssItem item = new RssItem();
			item.Title = Convert.ToString(content.GetMetaData("Title"), CultureInfo.InvariantCulture);
			item.Link = this.ItemUrl + (this.ItemUrl.Contains("?") ? "&" : "?") + this.ContentProviderKey + "=" + content.ProviderName + "&" + this.ContentItemKey + "=" + content.ID;
			item.PubDate = content.GetMetaData("Publication_Date") as DateTime? ?? content.DateModified;
			if (this.SyndicationType != SyndicationType.TitleOnly)
				item.Description = this.SummarySettings.Summarize(Convert.ToString(content.Content, CultureInfo.InvariantCulture));
			return item;
		}
	}

	/// <summary>Sorts content by a sort expression: a meta field or property name, optionally "DESC".</summary>
	public static class ContentSorter
	{
		public static IEnumerable<T> Sort<T>(IEnumerable<T> items, string sortExpression, Func<T, string, object> valueOf = null)
		{
			if (string.IsNullOrEmpty(sortExpression))
				return items;
			string[] parts = sortExpression.Trim().Split(' ');
			bool descending = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
			Func<T, object> key = i => valueOf != null ? valueOf(i, parts[0]) : ValueOf(i, parts[0]);
			return descending ? items.OrderByDescending(key) : items.OrderBy(key);
		}

		/// <summary>A public property of the item, or else its meta field.</summary>
		public static object ValueOf(object item, string name)
		{
			var property = item.GetType().GetProperty(name);
			if (property != null)
				return property.GetValue(item, null);
			IContent content = item as IContent;
			return content != null ? content.GetMetaData(name) : null;
		}
	}
}
