using System.Configuration;

namespace Telerik.Events.Configuration
{
	/// <summary>
	/// Summary description for GenericContent.
	/// </summary>
	public class GenericContentElement : ConfigurationElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericContentElement"/> class.
		/// </summary>
		public GenericContentElement(){}
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericContentElement"/> class.
		/// </summary>
		/// <param name="providerName">Name of the content provider.</param>
		public GenericContentElement(string providerName)
		{
			// Sets the key used by GenericContentSettingsCollection, so it must be unique within
			// the collection.
			this.ProviderName = providerName;
		}

		/// <summary>
		/// Gets or sets the name of the content provider.
		/// </summary>
		/// <value>The name of the provider.</value>
		[ConfigurationProperty("providerName", DefaultValue="", IsRequired=true)]
		public string ProviderName
		{
			get
			{
				return (string)this["providerName"];
			}
			set
			{
				this["providerName"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the publication date field.
		/// </summary>
		/// <value>The name of the publication date field.</value>
		[ConfigurationProperty("publicationDateField", DefaultValue="Publication_Date", IsRequired=true)]
		public string PublicationDateField
		{
			get
			{
				return (string)this["publicationDateField"];
			}
			set
			{
				this["publicationDateField"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the expiration date field.
		/// </summary>
		/// <value>The name of the expiration date field.</value>
		[ConfigurationProperty("expirationDateField", DefaultValue="Expiration_Date", IsRequired=true)]
		public string ExpirationDateField
		{
			get
			{
				return (string)this["expirationDateField"];
			}
			set
			{
				this["expirationDateField"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the event start date field.
		/// </summary>
		/// <value>The name of the event start date field.</value>
		[ConfigurationProperty("eventStartField", DefaultValue="Event_Start", IsRequired=true)]
		public string EventStartField
		{
			get
			{
				return (string)this["eventStartField"];
			}
			set
			{
				this["eventStartField"] = value;
			}
		}
		/// <summary>
		/// Gets or sets the name of the event end date field.
		/// </summary>
		/// <value>The name of the event end date field.</value>
		[ConfigurationProperty("eventEndField", DefaultValue="Event_End", IsRequired=true)]
		public string EventEndField
		{
			get
			{
				return (string)this["eventEndField"];
			}
			set
			{
				this["eventEndField"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the street custom field.
		/// </summary>
		/// <value>The name of the street field.</value>
		[ConfigurationProperty("streetField", DefaultValue="Street", IsRequired=true)]
		public string StreetField
		{
			get
			{
				return (string)this["streetField"];
			}
			set
			{
				this["streetField"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the city custom field.
		/// </summary>
		/// <value>The name of the city field.</value>
		[ConfigurationProperty("cityField", DefaultValue="City", IsRequired=true)]
		public string CityField
		{
			get
			{
				return (string)this["cityField"];
			}
			set
			{
				this["cityField"] = value;
			}
		}
		/// <summary>
		/// Gets or sets the name of the country custom field.
		/// </summary>
		/// <value>The name of the country field.</value>
		[ConfigurationProperty("countryField", DefaultValue="Country", IsRequired=true)]
		public string CountryField
		{
			get
			{
				return (string)this["countryField"];
			}
			set
			{
				this["countryField"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the state custom field.
		/// </summary>
		/// <value>The name of the state field.</value>
		[ConfigurationProperty("stateField", DefaultValue="StateField", IsRequired=true)]
		public string StateField
		{
			get
			{
				return (string)this["stateField"];
			}
			set
			{
				this["stateField"] = value;
			}
		}


		/// <summary>
		/// Gets or sets the name of the geomapping data custom field.
		/// </summary>
		/// <value>The name of the geomaping data field.</value>
		[ConfigurationProperty("geomappingDataField", DefaultValue="GeomappingData", IsRequired=true)]
		public string GeomappingDataField
		{
			get
			{
				return (string)this["geomappingDataField"];
			}
			set
			{
				this["geomappingDataField"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the format of the URL used by the rewrite module.
		/// </summary>
		/// <value>The URL rewrite format.</value>
		[ConfigurationProperty("urlRewriteFormat", DefaultValue="Thumbnail", IsRequired=true)]
		public string UrlRewriteFormat
		{
			get
			{
				return (string)this["urlRewriteFormat"];
			}
			set
			{
				this["urlRewriteFormat"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the format of the URL DateTime representation used by the rewrite module.
		/// </summary>
		/// <value>The format of the URL DateTime representation.</value>
		[ConfigurationProperty("urlDateTimeFormat", DefaultValue="Thumbnail", IsRequired=true)]
		public string UrlDateTimeFormat
		{
			get
			{
				return (string)this["urlDateTimeFormat"];
			}
			set
			{
				this["urlDateTimeFormat"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the character used instead of the whitespace in the URL.
		/// </summary>
		/// <value>The URL whitespace replacement character.</value>
		[ConfigurationProperty("urlWhitespaceChar", DefaultValue="Thumbnail", IsRequired=true)]
		public string UrlWhitespaceChar
		{
			get
			{
				return (string)this["urlWhitespaceChar"];
			}
			set
			{
				this["urlWhitespaceChar"] = value;
			}
		}


		/// <summary>
		/// Gets or sets the personalization setting template.
		/// </summary>
		[ConfigurationProperty("personalizationSettingTemplate", DefaultValue="~/Sitefinity/Admin/ControlTemplates/Personalization/NewsSettings.ascx", IsRequired=false)]
		public string SettingTemplate
		{
			get
			{
				return (string)this["personalizationSettingTemplate"];
			}
			set
			{
				this["personalizationSettingTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the personalization dashboard item template.
		/// </summary>
		[ConfigurationProperty("personalizationDashboardItemTemplate", DefaultValue="~/Sitefinity/Admin/ControlTemplates/Personalization/NewsDashboard.ascx", IsRequired=false)]
		public string DashboardItemTemplate
		{
			get
			{
				return (string)this["personalizationDashboardItemTemplate"];
			}
			set
			{
				this["personalizationDashboardItemTemplate"] = value;
			}
		}



		/// <summary>
		/// Gets or sets the order of the setting.
		/// </summary>
		[ConfigurationProperty("settingOrder", DefaultValue=4, IsRequired=false)]
		public int SettingOrder
		{
			get
			{
				return (int)this["settingOrder"];
			}
			set
			{
				this["settingOrder"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the geomapping settings template.
		/// </summary>
		/// <value>The geomapping settings template.</value>
		[ConfigurationProperty("geomappingSettingsTemplate", DefaultValue="~/Sitefinity/Admin/ControlTemplates/Events/GeomappingSettings.ascx", IsRequired=false)]
		public string GeomappingSettingsTemplate
		{
			get
			{
				return (string)this["geomappingSettingsTemplate"];
			}
			set
			{
				this["geomappingSettingsTemplate"] = value;
			}
		}

		

		/// <summary>
		/// Gets or sets the geomapping editor template.
		/// </summary>
		/// <value>The geomapping editor template.</value>
		[ConfigurationProperty("geomappingEditorTemplate", DefaultValue="~/Sitefinity/Admin/ControlTemplates/Events/GeomappingEditor.ascx", IsRequired=false)]
		public string GeomappingEditorTemplate
		{
			get
			{
				return (string)this["geomappingEditorTemplate"];
			}
			set
			{
				this["geomappingEditorTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the recurring rule selector template.
		/// </summary>
		/// <value>The recurring rule selector template.</value>
		[ConfigurationProperty("recurringRuleSelectorTemplate", DefaultValue="~/Sitefinity/Admin/ControlTemplates/Events/RecurringRuleSelector.ascx", IsRequired=false)]
		public string RecurringRuleSelectorTemplate
		{
			get
			{
				return (string)this["recurringRuleSelectorTemplate"];
			}
			set
			{
				this["recurringRuleSelectorTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the events view page list template.
		/// </summary>
		/// <value>The events view page list template.</value>
		[ConfigurationProperty("eventsViewPageListTemplate", DefaultValue="~/Sitefinity/ControlTemplates/Events/ContentViewPageList.ascx", IsRequired=false)]
		public string EventsViewPageListTemplate
		{
			get
			{
				return (string)this["eventsViewPageListTemplate"];
			}
			set
			{
				this["eventsViewPageListTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the events view expandable list template.
		/// </summary>
		/// <value>The events view expandable list template.</value>
		[ConfigurationProperty("eventsViewExpandableListTemplate", DefaultValue="~/Sitefinity/ControlTemplates/Events/ContentViewExpandableList.ascx", IsRequired=false)]
		public string EventsViewExpandableListTemplate
		{
			get
			{
				return (string)this["eventsViewExpandableListTemplate"];
			}
			set
			{
				this["eventsViewExpandableListTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the events view expanded list template.
		/// </summary>
		/// <value>The events view expanded list template.</value>
		[ConfigurationProperty("eventsViewExpandedListTemplate", DefaultValue="~/Sitefinity/ControlTemplates/Events/ContentViewExpandedList.ascx", IsRequired=false)]
		public string EventsViewExpandedListTemplate
		{
			get
			{
				return (string)this["eventsViewExpandedListTemplate"];
			}
			set
			{
				this["eventsViewExpandedListTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the events scheduler template.
		/// </summary>
		/// <value>The events scheduler template.</value>
		[ConfigurationProperty("eventsSchedulerTemplate", DefaultValue="~/Sitefinity/Admin/ControlTemplates/Events/EventsScheduler.ascx", IsRequired=false)]
		public string EventsSchedulerTemplate
		{
			get
			{
				return (string)this["eventsSchedulerTemplate"];
			}
			set
			{
				this["eventsSchedulerTemplate"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the events schedule view template.
		/// </summary>
		/// <value>The events schedule view template.</value>
		[ConfigurationProperty("eventsScheduleViewTemplate", DefaultValue="~/Sitefinity/ControlTemplates/Events/EventsScheduleView.ascx", IsRequired=false)]
		public string EventsScheduleViewTemplate
		{
			get
			{
				return (string)this["eventsScheduleViewTemplate"];
			}
			set
			{
				this["eventsScheduleViewTemplate"] = value;
			}
		}
	}
}
