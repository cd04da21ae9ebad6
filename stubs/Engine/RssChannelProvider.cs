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
	/// (category names, ";" separated), SyndicationType, SummarySettings, SortExpr. An item's date is
	/// that of the date field the feed is sorted by.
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
			string dateField = this.DateField(manager);
			return items.Take(this.ItemCount).Select(i => this.CreateItem(i, dateField)).ToList();
		}

		private RssItem CreateItem(IContent content, string dateField)
		{
			RssItem item = new RssItem();
			item.Title = Convert.ToString(content.GetMetaData("Title"), CultureInfo.InvariantCulture);
			item.Link = this.ItemUrl + (this.ItemUrl.Contains("?") ? "&" : "?") + this.ContentProviderKey + "=" + content.ProviderName + "&" + this.ContentItemKey + "=" + content.ID;
			item.PubDate = (dateField == null ? null : content.GetMetaData(dateField) as DateTime?) ?? content.DateModified;
			string text = Convert.ToString(content.Content, CultureInfo.InvariantCulture);
			if (this.SyndicationType == SyndicationType.Full)
				item.Description = text;
			else if (this.SyndicationType == SyndicationType.Summary)
				item.Description = this.SummarySettings.Summarize(text);
			return item;
		}

		/// <summary>
		/// The field of the items' dates: the field that orders the feed when the provider declares it
		/// a date field (a feed is ordered by its items' dates); null for the time an item last changed.
		/// </summary>
		private string DateField(ContentManager manager)
		{
			string field = string.IsNullOrEmpty(this.SortExpression) ? null : this.SortExpression.Trim().Split(' ')[0];
			IMetaInfo info;
			if (field != null && manager.MetaKeys.TryGetValue(field, out info)
				&& (info.ValueType == MetaValueTypes.DateTime || info.ValueType == MetaValueTypes.SmartDateTime))
				return field;
			return null;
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
