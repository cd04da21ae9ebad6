namespace Telerik.Events
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Telerik.Cms.Engine;
	using Telerik.Cms.Engine.Security;
	using Telerik.Security.Permissions;
	using Telerik.Events.Configuration;
	using Telerik.Security;
	using Telerik.Rss;
	using System.Configuration;
	using System.Web.Configuration;

	/// <summary>
	/// Summary description for EventsManager.
	/// </summary>
	public class EventsManager : ContentManager
	{
		private readonly IEventsProvider eventsProvider;
		private readonly GenericContentElement settingsElement;
		private ContentManager contentManager;

		private static Dictionary<string, ISecured> securityRoots;
		private static readonly IDictionary<string, GenericContentElement> contentSettings;

		/// <summary>
		/// Builds the provider-name lookup once per application domain; Dictionary.Add throws on a
		/// duplicate providerName, though the configuration collection already keys elements by
		/// that name.
		/// </summary>
		static EventsManager()
		{
			contentSettings = new Dictionary<string, GenericContentElement>();
			foreach (GenericContentElement element in ConfigHelper.Handler.GenericContentProviders)
			{
				contentSettings.Add(element.ProviderName, element);
				// This test and the one in the constructor only register a feed if a configuration
				// element also implements IRssFeedProvider.
				if (contentSettings[element.ProviderName] is IRssFeedProvider)
				{
					RssProviderService.Register(contentSettings[element.ProviderName].ProviderName, (IRssFeedProvider)contentSettings[element.ProviderName]);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EventsManager"/> class.
		/// </summary>
		public EventsManager(string providerName)
		{
			// A null or empty name falls back to defaultGenericProvider, so both sections must
			// name the same provider for the lookups below to succeed.
			if (string.IsNullOrEmpty(providerName))
			{
				providerName = DefaultContentProvider;
			}

			// The indexer throws KeyNotFoundException when the name, or the default used for an
			// empty one, has no genericContentProviders entry.
			this.settingsElement = contentSettings[providerName];
			if (contentSettings[providerName] is IRssFeedProvider)
			{
				RssProviderService.Register(contentSettings[providerName].ProviderName, (IRssFeedProvider)contentSettings[providerName]);
			}

			// The events provider is looked up under the same name as the content settings, so
			// each generic content entry needs a matching entry in providers.
			this.eventsProvider = (IEventsProvider)Providers[providerName];
		}

		/// <summary>
		/// Gets the name of the Publication Date custom field.
		/// </summary>
		/// <value>The name of the publication date custom field.</value>
		public string PublicationDateField
		{
			get
			{
				return this.settingsElement.PublicationDateField;
			}
		}


		/// <summary>
		/// Gets the name of the expiration date custom field.
		/// </summary>
		/// <value>The name of the expiration date field.</value>
		public string ExpirationDateField
		{
			get
			{
				return this.settingsElement.ExpirationDateField;
			}
		}

		/// <summary>
		/// Gets the name of event start date custom field.
		/// </summary>
		/// <value>The name of he event start date field.</value>
		public string EventStartField
		{
			get
			{
				return this.settingsElement.EventStartField;
			}
		}

		/// <summary>
		/// Gets the name of event end date custom field.
		/// </summary>
		/// <value>The name of the event end date field.</value>
		public string EventEndField
		{
			get
			{
				return this.settingsElement.EventEndField;
			}
		}

		/// <summary>
		/// Gets the name of street custom field.
		/// </summary>
		/// <value>The name of the street field.</value>
		public string StreetField
		{
			get
			{
				return this.settingsElement.StreetField;
			}
		}

		/// <summary>
		/// Gets the name of the city custom field.
		/// </summary>
		/// <value>The name of the city field.</value>
		public string CityField
		{
			get
			{
				return this.settingsElement.CityField;
			}
		}

		/// <summary>
		/// Gets the name of the Country custom field.
		/// </summary>
		/// <value>The name of the country field.</value>
		public string CountryField
		{
			get
			{
				return this.settingsElement.CountryField;
			}
		}
		/// <summary>
		/// Gets the name of the state custom field.
		/// </summary>
		/// <value>The name of the state field.</value>
		public string StateField
		{
			get
			{
				return this.settingsElement.StateField;
			}
		}

		/// <summary>
		/// Gets the name of geomapping data custom field.
		/// </summary>
		/// <value>The geomapping data field.</value>
		public string GeomappingDataField
		{
			get
			{
				return this.settingsElement.GeomappingDataField;
			}
		}



		/// <summary>
		/// Gets the configuration settings of the current provider.
		/// </summary>
		public GenericContentElement SettingsElement
		{
			get
			{
				return this.settingsElement;
			}
		}


		/// <summary>
		/// Gets the name of the default generic content provider.
		/// </summary>
		/// <value>The default generic content provider.</value>
		public static string DefaultContentProvider
		{
			get
			{
				return ConfigHelper.Handler.DefaultContentProvider;
			}
		}

		

		/// <summary>
		/// Gets the content settings.
		/// </summary>
		/// <value>The content settings.</value>
		public static IDictionary<string, GenericContentElement> ContentSettings
		{
			get
			{
				return contentSettings;
			}
		}

		/// <summary>
		/// Gets the content manager of the related content type.
		/// </summary>
		/// <value>The content.</value>
		public ContentManager Content
		{
			get 
			{
				// Created on first use and kept for the life of this manager, which ties it to one
				// provider name.
				if (this.contentManager == null)
				{
					this.contentManager = new ContentManager(this.settingsElement.ProviderName);
				}
				return this.contentManager;
			}
		}

		/// <summary>
		/// Gets the dictionary of the security roots for the all configured providers.
		/// </summary>
		/// <value>The security roots.</value>
		public static Dictionary<string, ISecured> SecurityRoots
		{
			get
			{
				// The roots are built lazily and held for the process; the check is not locked, so
				// two first calls at once may each build a dictionary. Each builds its own and sets
				// the field only once it is filled.
				if (securityRoots == null)
				{
					Dictionary<string, ISecured> roots = new Dictionary<string, ISecured>(ContentManager.Providers.Count);
					foreach (string key in contentSettings.Keys)
					{
						// Every configured content provider must also exist in
						// ContentManager.Providers, or this indexer fails and no roots are set.
						roots.Add(key, (ISecured)ContentManager.Providers[key].Permissions);
					}
					securityRoots = roots;
				}
				return securityRoots;
			}
		}


		/// <summary>
		/// Determines whether [google maps enabled].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [google maps enabled]; otherwise, <c>false</c>.
		/// </returns>
		public bool GoogleMapsEnabled
		{
			get
			{
				// The key test throws NullReferenceException when googleMapsAPIKey is not set,
				// since that property has no default value.
				if ((this.GetGoogleMapsJavaScriptUrl().Length > 0) && (ConfigHelper.Handler.GoogleMapsAPIKey.Length > 0))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Determines whether [yahoo maps enabled].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [yahoo maps enabled]; otherwise, <c>false</c>.
		/// </returns>
		public bool YahooMapsEnabled
		{
			get
			{
				// As above, yahooMapsAPIKey has no default, so an unset key throws here rather
				// than returning false.
				if ((this.GetYahooMapsJavaScriptUrl().Length > 0) && (ConfigHelper.Handler.YahooMapsAPIKey.Length > 0))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Determines whether [live search maps enabled].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [live search maps enabled]; otherwise, <c>false</c>.
		/// </returns>
		public bool LiveSearchMapsEnabled
		{
			get
			{
				// Only the URL is checked, because this service takes no key; the default URL
				// makes this true unless the setting is blanked.
				if (this.GetLiveSearchMapsJavaScriptUrl().Length > 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets the event tag key.
		/// </summary>
		/// <value>The event tag key.</value>
		public string EventTagKey
		{
			get
			{
				return this.eventsProvider.ContentTagKey;
			}
		}


		/// <summary>
		/// Gets the event category key.
		/// </summary>
		/// <value>The event category key.</value>
		public string EventCategoryKey
		{
			get
			{
				return this.eventsProvider.ContentCategoryKey;
			}
		}

		/// <summary>
		/// Gets the event page key.
		/// </summary>
		/// <value>The event page key.</value>
		public string EventPageKey
		{
			get
			{
				return this.eventsProvider.ContentPageKey;
			}
		}

		/// <summary>
		/// Gets the event item key.
		/// </summary>
		/// <value>The event item key.</value>
		public string EventItemKey
		{
			get
			{
				return this.eventsProvider.ContentItemKey;
			}
		}

		/// <summary>
		/// Gets the event provider key.
		/// </summary>
		/// <value>The event provider key.</value>
		public string EventProviderKey
		{
			get
			{
				return this.eventsProvider.ContentProviderKey;
			}
		}



		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <returns></returns>
		public IList GetEvents()
		{
			return eventsProvider.GetEvents();
		}

		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="sortExpression">The sort expression.</param>
		/// <returns></returns>
		public IList GetEvents(DateTime from, DateTime to, string sortExpression)
		{
			// The plain string overload passes an empty tag name, which also applies the content
			// filter.
			return this.GetEvents(from, to, sortExpression, string.Empty);
		}

		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="sortExpression">The sort expression.</param>
		/// <param name="status">The Content Status whose events should be returned</param>
		/// <returns></returns>
		public IList GetEvents(DateTime from, DateTime to, string sortExpression, ContentStatus status)
		{
			// This overload filters by status and passes no content filter, unlike the tag
			// overload.
			return this.eventsProvider.GetEvents(from,to,sortExpression,string.Empty,status,null);
		}


		/// <summary>
		/// Gets the events from tag.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="sortExpression">The sort expression.</param>
		/// <param name="tagName">Name of the tag.</param>
		/// <returns></returns>
		public IList GetEvents(DateTime from, DateTime to, string sortExpression, string tagName)
		{
			// Content is created on first use, so this call may build the content manager for the
			// provider.
			return this.eventsProvider.GetEvents(from, to, sortExpression, tagName, Content.GetFilter(this.FilterExpression));
		}


		/// <summary>
		/// Gets the event based on its ID.
		/// </summary>
		/// <param name="id">event ID.</param>
		/// <returns>IEvent item</returns>
		public IEvent GetEvent(Guid id)
		{
			return eventsProvider.GetEvent(id);
		}

		/// <summary>
		/// Gets the event by content node ID.
		/// </summary>
		/// <param name="contentId">The ID.</param>
		/// <returns></returns>
		public IEvent GetEventByContentId(Guid contentId)
		{
			return eventsProvider.GetEventByContentId(contentId);
		}

		

		/// <summary>
		/// Deletes the specified ID.
		/// </summary>
		/// <param name="ID">The ID.</param>
		/// <param name="deleteContentItem">if set to <c>true</c> [delete content item].</param>
		public void DeleteEvent(Guid ID, bool deleteContentItem)
		{
			eventsProvider.DeleteEvent(ID, deleteContentItem);
		}

		/// <summary>
		/// Deletes the event specified.
		/// </summary>
		/// <param name="_event">The _event.</param>
		/// <param name="deleteContentItem">if set to <c>true</c> [delete content item].</param>
		public void DeleteEvent(IEvent _event, bool deleteContentItem)
		{
			eventsProvider.DeleteEvent(_event, deleteContentItem);
		}

	

		/// <summary>
		/// Gets the security root permissions.
		/// </summary>
		/// <value>The permissions.</value>
		public GlobalPermissions Permissions
		{
			get
			{
				return this.Content.Permissions;
			}
		}


		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <returns></returns>
		public GlobalPermission GetPermission()
		{
			return this.Content.GetPermission();
		}

		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <param name="requestRights">The request rights.</param>
		/// <returns></returns>
		public GlobalPermission GetPermission(int requestRights)
		{
			return this.Content.GetPermission(requestRights);
		}

		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <param name="contentOwnerId">The content owner id.</param>
		/// <returns></returns>
		public GlobalPermission GetPermission(Guid contentOwnerId)
		{
			return this.Content.GetPermission(contentOwnerId);
		}

		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <param name="contentOwnerId">The content owner id.</param>
		/// <param name="requestRights">The request rights.</param>
		/// <returns></returns>
		public GlobalPermission GetPermission(Guid contentOwnerId, int requestRights)
		{
			return this.Content.GetPermission(contentOwnerId, requestRights);
		}

		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <param name="contentOwner">The content owner.</param>
		/// <returns></returns>
		public GlobalPermission GetPermission(IContent contentOwner)
		{
			return this.Content.GetPermission(contentOwner);
		}

		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <param name="contentOwner">The content owner.</param>
		/// <param name="requestRights">The request rights.</param>
		/// <returns></returns>
		public GlobalPermission GetPermission(IContent contentOwner, int requestRights)
		{
			return this.Content.GetPermission(contentOwner, requestRights);
		}

		/// <summary>
		/// Gets the google maps java script URL.
		/// </summary>
		/// <returns></returns>
		public string GetGoogleMapsJavaScriptUrl()
		{
			// The key is appended straight after the URL, so the configured URL must end with the
			// key parameter, as the default "...&key=" does.
			string url = ConfigHelper.Handler.GoogleMapsAPIUrl + ConfigHelper.Handler.GoogleMapsAPIKey;
			return url;
		}

		/// <summary>
		/// Gets the yahoo maps java script URL.
		/// </summary>
		/// <returns></returns>
		public string GetYahooMapsJavaScriptUrl()
		{
			// Same rule as for Google: the URL must end with "appid=" so the key becomes its
			// value.
			string url = ConfigHelper.Handler.YahooMapsAPIUrl + ConfigHelper.Handler.YahooMapsAPIKey;
			return url;
		}

		/// <summary>
		/// Gets the live search maps java script URL.
		/// </summary>
		/// <returns></returns>
		public string GetLiveSearchMapsJavaScriptUrl()
		{
			string url = ConfigHelper.Handler.LiveSearchMapsAPIUrl;
			return url;
		}

		/// <summary>
		/// Saves the geomapping settings.
		/// </summary>
		/// <param name="googleMapsAPIKey">The google maps API key.</param>
		/// <param name="googleMapsAPIUrl">The google maps API URL.</param>
		/// <param name="yahooMapsAPIKey">The yahoo maps API key.</param>
		/// <param name="yahooMapsAPIUrl">The yahoo maps API URL.</param>
		/// <param name="liveSearchMapsAPIUrl">The live search maps API URL.</param>
		/// <returns></returns>
		public bool SaveGeomappingSettings(string googleMapsAPIKey, string googleMapsAPIUrl, string yahooMapsAPIKey, string yahooMapsAPIUrl, string liveSearchMapsAPIUrl)
		{
			// Any failure in opening, changing or writing the configuration is reported only as
			// false; a missing section also gives false.
			bool isSaved = false;
			try
			{
				GeomappingSettings gmSettings = GeomappingSettings.GetInstance();
				if(gmSettings.EventsSection != null)
				{
					gmSettings.EventsSection.GoogleMapsAPIKey = googleMapsAPIKey;
					gmSettings.EventsSection.GoogleMapsAPIUrl = googleMapsAPIUrl;
					gmSettings.EventsSection.YahooMapsAPIKey = yahooMapsAPIKey;
					gmSettings.EventsSection.YahooMapsAPIUrl = yahooMapsAPIUrl;
					gmSettings.EventsSection.LiveSearchMapsAPIUrl = liveSearchMapsAPIUrl;
					// The static handler in ConfigHelper still holds the values it read at
					// start-up, so the maps properties keep returning the old settings until
					// restart.
					gmSettings.Save();
					isSaved = true;
				}
			}
			catch(Exception)
			{
				isSaved = false;
			}
			return isSaved;
		}




		#region nested classes

		/// <summary>
		/// Reads and writes the events section of the web configuration.
		/// </summary>
		private class GeomappingSettings
		{
			private System.Configuration.Configuration config;
			private SectionHandler eventsSection;

			/// <summary>
			/// Initializes a new instance of the <see cref="GeomappingSettings"/> class.
			/// </summary>
			public static GeomappingSettings GetInstance()
			{
				GeomappingSettings gmSettings = new GeomappingSettings();
				return gmSettings;
			}

			/// <summary>
			/// Gets the events section.
			/// </summary>
			/// <value>The events section.</value>
			public SectionHandler EventsSection
			{
				get
				{
					if(this.config == null)
					{
						// Opens the root web.config of the application for writing; this is
						// separate from the read-only copy held by ConfigHelper.
						this.config = WebConfigurationManager.OpenWebConfiguration(System.Web.VirtualPathUtility.ToAbsolute("~/"));
						this.eventsSection = (SectionHandler)this.config.GetSection("telerik/events");
					}
					return this.eventsSection;
				}
			}

			/// <summary>
			/// Saves the settings.
			/// </summary>
			public void Save()
			{
				// Save is a no-op unless EventsSection was read first, since that getter is what
				// opens the file.
				if(this.config != null)
				{
					// Minimal mode writes only the properties that differ from what was inherited;
					// false means values equal to the defaults are not forced into the file.
					this.config.Save(ConfigurationSaveMode.Minimal, false);
				}
			}

		}

		#endregion
	}
}
