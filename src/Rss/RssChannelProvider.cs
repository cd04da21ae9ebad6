/*
 * Supplies an RSS channel of events: it forces a descending sort on Publication_Date, registers
 * filters so that only items whose publication date has passed and whose expiration date has not
 * are returned, and can narrow the feed to categories. When the query yields nothing, it
 * substitutes a single placeholder item. Initialize has to run before GetRssItems, because the
 * filters it adds to FilterBuilder shape what the base query returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Telerik.Cms.Engine;
using Telerik.Personalization;
using Telerik.Rss;
using Telerik.Security;
using Telerik.Security.Permissions;

namespace Telerik.Events.Rss
{
	public class RssChannelProvider : Telerik.Cms.Engine.RssChannelProvider
	{
		#region StandaloneRssChannelProvider InheritedProperties

		public override string Name
		{
			get { return Resources.Messages.EventsChannels; }
		}
		
		public override string Description
		{
			get { return Resources.Messages.EventsChannelDescription; }
		}
		
		//Querystring Item & Provider Keys	
		public override string ContentItemKey
		{
			get { return "CntItem"; }
		}
		
		public override string ContentProviderKey
		{
			get { return "CntProv"; }
		}
		
		///<summary>
		///Get the default provider key
		///</summary>
		protected override string GetDefaultContentProvider()
		{
			return EventsManager.DefaultContentProvider;
		}

		#endregion StandaloneRssChannelProvider InheritedProperties
		
		#region StandaloneRssChannelProvider Overrides

		///<summary>
		///Initializes the RSS channel provider
		///</summary>
		public override void Initialize(IDictionary<string, string> settings)
		{
			// This is written into the settings before they are passed to base.Initialize, so it
			// overwrites any SortExpr the caller supplied.
			settings["SortExpr"] = "Publication_Date DESC";
			base.Initialize(settings);

			var publicationDateField = EventsManager.ContentSettings[ProviderName].PublicationDateField;
			var expirationDateField = EventsManager.ContentSettings[ProviderName].ExpirationDateField;
			// Both filters compare against "#now" as a SmartDateTime, so an item is listed only
			// while publication date <= now < expiration date.
			FilterBuilder.AddFilter(new MetaSearchInfo(MetaValueTypes.SmartDateTime, publicationDateField, "#now", SearchCondition.LessOrEqual));
			FilterBuilder.AddFilter(new MetaSearchInfo(MetaValueTypes.SmartDateTime, expirationDateField, "#now", SearchCondition.GreaterThan));
			if (!String.IsNullOrEmpty(KeyFilterExpression))
			{
				// KeyFilterExpression is a semicolon-separated list, and each part becomes its own
				// Category taxon filter; for example, "a;b" adds two filters, and a trailing ';'
				// adds one with an empty key.
				string[] keys = KeyFilterExpression.Split(';');
				foreach (string key in keys)
					FilterBuilder.AddFilter(new MetaSearchInfo(MetaValueTypes.Taxon, "Category", key));
			}
		}
		
		public override IList<RssItem> GetRssItems(NameValueCollection query)
		{
			IList<RssItem> items = base.GetRssItems(query);
			// An empty result gets one item titled with the NoEventsSoFar message, so the feed
			// still carries an entry.
			if (items.Count == 0)
			{
				RssItem noItems = new RssItem();
				noItems.Title = Resources.Messages.NoEventsSoFar;
				items.Add(noItems);
			}
			return items;
		}
		
		#endregion StandaloneRssChannelProvider Overrides
	}
}
