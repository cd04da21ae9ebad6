/*
 * Renders event content items as a list or a single view, with event-specific time and publication
 * filters and a map for items whose metadata holds coordinates. The filter starts as the "#filter"
 * sentinel. The first read of FilterExpression, or CreateChildControls, replaces it with
 * statements built from the three show flags and the publication and expiration dates, and control
 * state keeps the result across postbacks. While items are bound, each item's geomapping metadata
 * is parsed into shared fields, which DrawMap reads straight away to register one startup script
 * per item and control. Outside a page or in design mode, only a message label is shown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls;
using Telerik.Cms.Engine.WebControls.Categories;
using Telerik.Security;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine.ContentViewFiltering;
using Telerik.Cms.Engine.Tools;
using System.ComponentModel.Design;
using Telerik.Cms.Engine.WebControls.Design;
using Telerik.Cms.Web.UI;
using Telerik.Events.Resources;
using Telerik.Framework.Web;
using Telerik.Framework.Web.Design;

namespace Telerik.Events.WebControls
{
    /// <summary>
    /// Toolbox markup and a designer type attach the control to design-time tooling; the class adds
    /// event filtering and maps on top of ContentView.
    /// </summary>
    [ToolboxData("<{0}:EventsView runat=\"server\"></{0}:EventsView>")]
    [ControlDesignerAttribute("Telerik.Events.WebControls.Design.EventsViewDesigner, Telerik.Events")]
    public class EventsView : ContentView, ICategorizedControl
    {
        /// <summary>
        /// Embedded resource name used as the list template whenever ItemListTemplateName is null
        /// or empty.
        /// </summary>
        public const string ItemListTemplateNameConst = "Telerik.Events.Resources.ControlTemplates.Frontend.ContentViewItemView.ascx";
        /// <summary>
        /// Embedded resource name used for the single-item view under the same fallback rule.
        /// </summary>
        public const string SingleItemTemplateNameConst = "Telerik.Events.Resources.ControlTemplates.Frontend.ContentViewSingleItemView.ascx";

        /// <summary>
        /// Sentinel meaning the filter has not been built yet; EnsureFilter compares against this
        /// exact string, and it is what remains when no control state is loaded.
        /// </summary>
        string filterExpression = "#filter";

        #region Properties

        [Obsolete("This property is obsolete. Use ShowPastEvents, ShowCurrentEvents, ShowFutureEvents properties instead.")]
        [Category("Obsolete members")]
        public EventsTimingSettings EventTimeFilter
        {
            get
            {
                object result = ViewState["EventTimeFilter"];
                if (result != null)
                {
                    // The cast expects view state to hold an EventsTimingSettings value, as the
                    // setter stores.
                    return (EventsTimingSettings)result;
                }
                return EventsTimingSettings.AllEvents;
            }
            set { ViewState["EventTimeFilter"] = value; }
        }

        /// <summary>
        /// Gets or sets the name of the content provider.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                // Reads the view state key directly and falls back to
                // EventsManager.DefaultContentProvider, while the setter defers to the base
                // property.
                object result = ViewState["ProviderName"];
                if (result != null)
                {
                    return (string)result;
                }
                return EventsManager.DefaultContentProvider;
            }
            set { base.ProviderName = value; }
        }

        [WebSysTemplate(ItemListTemplateNameConst, "EventsView_ItemListTemplate_Desc", "/Events/", true, "2009-01-22")]

        public override string ItemListTemplatePath
        {
            get { return base.ItemListTemplatePath; }
            set { base.ItemListTemplatePath = value; }
        }
        [WebSysTemplate(SingleItemTemplateNameConst, "EventsView_SingleItemTemplate_Desc", "/Events/", true, "2009-01-22")]
        public override string SingleItemTemplatePath
        {
            get { return base.SingleItemTemplatePath; }
            set { base.SingleItemTemplatePath = value; }
        }

        public override string ItemListTemplateName
        {
            get
            {
                // Null or empty falls back to the embedded constant and caches it, so assigning an
                // empty string restores the default on the next read.
                if (string.IsNullOrEmpty(this.itemListTemplateName))
                {
                    this.itemListTemplateName = ItemListTemplateNameConst;
                }
                return this.itemListTemplateName;
            }
            set { this.itemListTemplateName = value; }
        }
        public override string SingleItemTemplateName
        {
            get
            {
                if (string.IsNullOrEmpty(this.singleItemTemplateName))
                {
                    this.singleItemTemplateName = SingleItemTemplateNameConst;
                }
                return this.singleItemTemplateName;
            }
            set { this.singleItemTemplateName = value; }
        }

        [DefaultValue(typeof(ITemplate), ""), Description("ItemListTemplateDescription"), TemplateContainer(typeof(EventsView)), PersistenceMode(PersistenceMode.InnerProperty), Browsable(false)]
        public override ITemplate ItemListTemplate
        {
            get
            {
                // Loaded once and cached in the field; the last argument joins the template kind
                // and the provider name, so provider "Events" gives "ItemListTemplate|Events" and
                // each provider gets its own key.
                if (this.itemListTemplate == null)
                {
                    this.itemListTemplate = ControlUtils.GetTemplate(this.ItemListTemplatePath, this.ItemListTemplateName, this.AssemblyInfo, this.LocalizationAssemblyInfo, this.GetType(), "ItemListTemplate" + "|" + this.ProviderName);
                }

                return this.itemListTemplate;
            }
            set
            {
                this.itemListTemplate = value;
            }
        }
        [TemplateContainer(typeof(EventsView)), PersistenceMode(PersistenceMode.InnerProperty), DefaultValue(typeof(ITemplate), ""), Browsable(false), DescriptionAttribute("Gets or sets the layout template for displaying single content item.")]
        public override ITemplate SingleItemTemplate
        {
            get
            {
                if (this.singleItemTemplate == null)
                {
                    // Same lazy loading as the list template, keyed "SingleItemTemplate|" plus the
                    // provider name; assigning null makes the next read load it again.
                    this.singleItemTemplate = ControlUtils.GetTemplate(this.SingleItemTemplatePath, this.SingleItemTemplateName, this.AssemblyInfo, this.LocalizationAssemblyInfo, this.GetType(), "SingleItemTemplate" + "|" + this.ProviderName);
                }
                return this.singleItemTemplate;
            }
            set
            {
                this.singleItemTemplate = value;
            }
        }

        public override string FilterExpression
        {
            get
            {
                // Reading the filter builds it first if it still holds the sentinel, so a read
                // returns the built filter rather than "#filter".
                EnsureFilter();
                return this.filterExpression;
            }
            set { this.filterExpression = value; }
        }

        /// <summary>
        /// Gets or sets the categories
        /// </summary>
        public override string[] SelectedCategories
        {
            get { return base.SelectedCategories; }
            set
            {
                // An empty selection first removes the Category not-selected statement, then hands
                // the array to the base; the value must not be null because its Length is read.
                if (value.Length == 0)
                {
                    ContentFilterBuilder filterBuilder = new ContentFilterBuilder(this);
                    filterBuilder.RemoveFilter(new ContentFilterStatement("Category", String.Empty, ContentFilter.Condition.IsNotSelected, ContentFilter.JoinType.And));
                }
                base.SelectedCategories = value;
            }
        }
        /// <summary>
        /// Represents the tag key.
        /// </summary>
        [DefaultValue(null), Category("QueryString Keys")]
        public override string TagItemKey
        {
            // Each read without a stored value constructs a new EventsManager for the current
            // provider to get its default key; the other query string keys below follow the same
            // pattern.
            get { return (string)(ViewState["TagKey"] ?? new EventsManager(ProviderName).EventTagKey); }
            set { ViewState["TagKey"] = value; }
        }
        /// <summary>
        /// Represents the category key.
        /// </summary>
        [DefaultValue(null), Category("QueryString Keys")]
        public override string CategoryKey
        {
            get { return (string)(ViewState["CategoryKey"] ?? new EventsManager(ProviderName).EventCategoryKey); }
            set { ViewState["CategoryKey"] = value; }
        }
        /// <summary>
        /// Gets or sets content item key 
        /// </summary>
        [Category("QueryString Keys")]
        public override string ContentItemKey
        {
            get { return (string)(ViewState["ContentItemKey"] ?? new EventsManager(ProviderName).EventItemKey); }
            set { ViewState["ContentItemKey"] = value; }
        }

        /// <summary>
        /// Gets or sets Content Provider Key
        /// </summary>
        [Category("QueryString Keys")]
        public override string ContentProviderKey
        {
            get { return (string)(ViewState["ContentProviderKey"] ?? new EventsManager(ProviderName).EventProviderKey); }
            set { ViewState["ContentProviderKey"] = value; }
        }

        /// <summary>
        /// Gets or sets Page key
        /// </summary>
        [Category("QueryString Keys"), DefaultValue(null)]
        public override string PageKey
        {
            get { return (string)(ViewState["PageKey"] ?? new EventsManager(ProviderName).EventPageKey); }
            set { ViewState["PageKey"] = value; }
        }

        [Category("Geomapping")]
        public virtual string MapWidth
        {
            get
            {
                object result = ViewState["MapWidth"];
                if (result != null)
                {
                    return (string)result;
                }
                // Width and height strings are copied straight into the map panel's style in
                // DrawMap.
                return "500px";
            }
            set { ViewState["MapWidth"] = value; }
        }

        [Category("Geomapping")]
        public virtual string MapHeight
        {
            get
            {
                object result = ViewState["MapHeight"];
                if (result != null)
                {
                    return (string)result;
                }
                return "300px";
            }
            set { ViewState["MapHeight"] = value; }
        }

        [Category("Geomapping")]
        public virtual bool ShowLocationPin
        {
            get
            {
                object result = ViewState["ShowLocationPin"];
                if (result != null)
                {
                    return (bool)result;
                }
                return true;
            }
            set { ViewState["ShowLocationPin"] = value; }
        }

        [Category("Geomapping")]
        public virtual bool AllowMapDragging
        {
            get
            {
                object result = ViewState["AllowMapDragging"];
                if (result != null)
                {
                    return (bool)result;
                }
                return false;
            }
            set { ViewState["AllowMapDragging"] = value; }
        }

        [Category("Geomapping")]
        public virtual ZoomLevel DefaultZoomLevel
        {
            get
            {
                object result = ViewState["DefaultZoomLevel"];
                if (result != null)
                {
                    return (ZoomLevel)result;
                }
                // Defaults to STREET_ZOOM; DrawMap sends the member name, not the number, to the
                // client script.
                return ZoomLevel.STREET_ZOOM;
            }
            set { ViewState["DefaultZoomLevel"] = value; }
        }

        #endregion

        #region Event Handlers

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null)
            {
                // Registering for control state is what makes SaveControlState and
                // LoadControlState run, so the built filter survives postbacks even when view
                // state is disabled.
                Page.RegisterRequiresControlState(this);
            }
        }

        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // Order matches SaveControlState: slot 0 is the base state, slot 1 the filter
                // string. A null state leaves both the base state and the sentinel untouched, so
                // the filter is built again.
                object[] arr = ((object[])savedState);
                base.LoadControlState(arr[0]);
                this.filterExpression = (string)arr[1];
            }
        }

        protected override object SaveControlState()
        {
            object[] savedState = new object[2];
            savedState[0] = base.SaveControlState();
            // Saved as a two-slot array whose order LoadControlState relies on: base state first,
            // filter string second.
            savedState[1] = this.filterExpression;
            return savedState;
        }

        protected override string GetDefaultContentProvider()
        {
            // Gives the base the events default provider, matching the ProviderName fallback.
            return EventsManager.DefaultContentProvider;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
            {
                // Registered on every prerender that has a page; the page's client script manager
                // emits a given type and resource pair once.
                Page.ClientScript.RegisterClientScriptResource(typeof(EventsView), "Telerik.Events.Resources.EventsView.js");
            }
        }

        #endregion

        #region Private Methods

        protected override void CreateChildControls()
        {
            // Without a page, or in the designer, only a message label is added and eventsManager
            // is never created, so the geomapping paths depend on the normal branch.
            if (Page == null || this.DesignMode)
            {
                Label l = new Label();
                l.Text = Messages.EventsViewNoDesignMode;
                this.Controls.Add(l);
            }
            else
            {
                // The manager must exist before items are bound, because SetItemMetadata and
                // SetItemContent read it through TryParseGeomappingData; EnsureFilter runs before
                // base.CreateChildControls so the filter is already built when items are created.
                this.eventsManager = new EventsManager(base.ProviderName);
                this.EnsureFilter();
                base.CreateChildControls();
            }
        }

        void EnsureFilter()
        {
            // Runs only while the sentinel is present. The field is cleared first, so any read of
            // FilterExpression made by the calls below finds an empty string and does not
            // re-enter; the legacy time statements and the publication window are then applied.
            if (this.filterExpression == "#filter")
            {
                this.filterExpression = String.Empty;
                this.BuildFilterFromLegacyProperties();
                this.SetPublicationExpirationFilter();
                // Marks child controls as not created so they are built again against the new
                // filter.
                this.ChildControlsCreated = false;
            }
        }

        protected override void SetItemMetadata(Control itemContainer, IContent contentItem)
        {
            base.SetItemMetadata(itemContainer, contentItem);

            // The cast passes a missing mapPanel through as null; a map is drawn only when the
            // item has coordinates and the template contains the panel.
            Panel mapPanel = (Panel)FindContentViewControl("mapPanel", itemContainer);

            bool hasGeomappingData = TryParseGeomappingData(contentItem);
            if (hasGeomappingData && mapPanel != null)
            {
                DrawMap(contentItem.ID, mapPanel);
            }
        }
        protected override void SetItemContent(Control itemContainer, IContent contentItem)
        {
            base.SetItemContent(itemContainer, contentItem);
            // Same map step as SetItemMetadata; if both run for one item, DrawMap's script key
            // keeps the startup script to a single registration.
            Panel mapPanel = (Panel)FindContentViewControl("mapPanel", itemContainer);
            bool hasGeomappingData = TryParseGeomappingData(contentItem);
            if (hasGeomappingData && mapPanel != null)
            {
                DrawMap(contentItem.ID, mapPanel);
            }
        }

        /// <summary>
        /// Created in CreateChildControls from the base provider name and read by the geomapping
        /// methods.
        /// </summary>
        private EventsManager eventsManager;

        System.Type assemblyInfo;
        System.Type localizationAssemblyInfo;
        ITemplate itemListTemplate;
        string itemListTemplateName;
        ITemplate singleItemTemplate;
        string singleItemTemplateName;

        /// <summary>
        /// Set by InitializeGeomapping when at least one map service is enabled; DrawMap draws
        /// nothing while it is false.
        /// </summary>
        private bool geomappingScriptInitialized;
        private string providerName;
        /// <summary>
        /// Service and coordinates parsed from the current item by TryParseGeomappingData and read
        /// by the DrawMap call that follows for the same item; each parsed item overwrites them.
        /// </summary>
        private string geoLatitude;
        private string geoLongitude;
        private GeomappingServices selectedGeomappingService;
        private int mapCount = 0;

        private void InitializeGeomapping()
        {
            // Reset first, so the flag ends true only when one of the three services is enabled;
            // with none enabled it stays false and every DrawMap call retries this method. Each
            // include is registered under its own key once per page.
            this.geomappingScriptInitialized = false;
            if (this.Page == null)
            {
                return;
            }
            if (this.eventsManager.GoogleMapsEnabled)
            {
                if (!this.Page.ClientScript.IsClientScriptIncludeRegistered("googleGeomapping"))
                {
                    this.Page.ClientScript.RegisterClientScriptInclude("googleGeomapping", this.eventsManager.GetGoogleMapsJavaScriptUrl());
                }
                this.geomappingScriptInitialized = true;
            }
            if (this.eventsManager.YahooMapsEnabled)
            {
                if (!this.Page.ClientScript.IsClientScriptIncludeRegistered("yahooGeomapping"))
                {
                    this.Page.ClientScript.RegisterClientScriptInclude("yahooGeomapping", this.eventsManager.GetYahooMapsJavaScriptUrl());
                }
                this.geomappingScriptInitialized = true;
            }
            if (this.eventsManager.LiveSearchMapsEnabled)
            {
                if (!this.Page.ClientScript.IsClientScriptIncludeRegistered("liveSearchGeomapping"))
                {
                    this.Page.ClientScript.RegisterClientScriptInclude("liveSearchGeomapping", this.eventsManager.GetLiveSearchMapsJavaScriptUrl());
                }
                this.geomappingScriptInitialized = true;
            }
            // The shared geomapping script resource is registered whenever there is a page, even
            // when no service is enabled.
            this.Page.ClientScript.RegisterClientScriptResource(typeof(EventsView), "Telerik.Events.Resources.Geomapping.js");

        }

        private void DrawMap(Guid cntId, WebControl mapPanel)
        {
            if (!this.geomappingScriptInitialized)
            {
                this.InitializeGeomapping();
            }

            // The item is fetched again by ID through the base Manager; a null result,
            // uninitialized scripts or a null panel skip drawing.
            IContent content = this.Manager.GetContent(cntId);

            if (content != null && this.geomappingScriptInitialized && mapPanel != null)
            {
                mapPanel.Style["width"] = this.MapWidth;
                mapPanel.Style["height"] = this.MapHeight;
                mapPanel.Style["position"] = "relative";
                // The key joins item ID and control ClientID, so one item shown by two views gets
                // two scripts, while repeat calls for the same item in this view register once;
                // sf_registered is appended only on that first registration.
                string mapScriptKey = "geo" + cntId.ToString() + this.ClientID;
                if (this.Page != null && !this.Page.ClientScript.IsStartupScriptRegistered(typeof(EventsView), mapScriptKey))
                {
                    mapPanel.CssClass += " sf_registered";
                    // Arguments go in as quoted text in this order: control and panel client IDs,
                    // the service as its integer value, latitude, longitude, the two flags as True
                    // or False, and the zoom level's enum name.
                    this.Page.ClientScript.RegisterStartupScript(typeof(EventsView), mapScriptKey, String.Format("EventsView.Create('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}');", this.ClientID, mapPanel.ClientID, (int)this.selectedGeomappingService, this.geoLatitude, this.geoLongitude, this.ShowLocationPin, this.AllowMapDragging, this.DefaultZoomLevel), true);
                }
                // Counts each drawn map, including repeat calls for an item whose script was
                // already registered.
                this.mapCount++;
            }
        }

        private bool TryParseGeomappingData(IContent cnt)
        {

            // Expected metadata form is service;latitude;longitude, with the service part naming a
            // GeomappingServices member.
            string geomapping = cnt.GetMetaData(this.eventsManager.GeomappingDataField).ToString();

            if (geomapping.Length > 0)
            {

                string[] splitResult = geomapping.Split(';');
                // Empty metadata, an empty first part or "none" return false and leave the
                // previous coordinate fields as they were; when a service is named, at least three
                // parts are expected.
                if (splitResult.Length > 0 && splitResult[0].Trim().Length>0 && splitResult[0].Trim() != "none")
                {
                    // Enum.Parse accepts only a GeomappingServices member name here and throws on
                    // any other text.
                    this.selectedGeomappingService = (GeomappingServices)Enum.Parse(typeof(GeomappingServices), splitResult[0].Trim());
                    this.geoLatitude = splitResult[1].Trim();
                    this.geoLongitude = splitResult[2].Trim();
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the filters that select past, current and future events.
        /// </summary>
        public void SetFilterExpression(bool showPastEvents, bool showCurrentEvents, bool showFutureEvents)
        {
            // The four time statements are always removed first, so calling this again replaces
            // the time filter instead of adding to it. Example: false, true, true adds only end >=
            // now.
            ContentFilterBuilder builder = new ContentFilterBuilder(this);
            // Start and end field names come from the content settings for the resolved provider,
            // so the statements match that provider's metadata fields.
            string startField = EventsManager.ContentSettings[base.ProviderNameImpl].EventStartField;
            string endField = EventsManager.ContentSettings[base.ProviderNameImpl].EventEndField;
            //First remove all the filters
            builder.RemoveFilter(new MetaSearchInfo(MetaValueTypes.DateTime, endField, "#now", SearchCondition.GreaterOrEqual, JoinType.And));
            builder.RemoveFilter(new MetaSearchInfo(MetaValueTypes.DateTime, startField, "#now", SearchCondition.GreaterThan, JoinType.And));
            builder.RemoveFilter(new MetaSearchInfo(MetaValueTypes.DateTime, startField, "#now", SearchCondition.LessOrEqual, JoinType.And));
            builder.RemoveFilter(new MetaSearchInfo(MetaValueTypes.DateTime, endField, "#now", SearchCondition.LessThan, JoinType.And));
            if (!showPastEvents)
            {
                // Hiding past events keeps end >= now; if current events are hidden as well, start
                // > now is added too.
                builder.AddFilter(new MetaSearchInfo(MetaValueTypes.DateTime, endField, "#now", SearchCondition.GreaterOrEqual, JoinType.And));
                if (!showCurrentEvents)
                {
                    builder.AddFilter(new MetaSearchInfo(MetaValueTypes.DateTime, startField, "#now", SearchCondition.GreaterThan, JoinType.And));
                }
            }
            if (!showFutureEvents)
            {
                // Hiding future events keeps start <= now; if current events are hidden as well,
                // end < now is added too.
                builder.AddFilter(new MetaSearchInfo(MetaValueTypes.DateTime, startField, "#now", SearchCondition.LessOrEqual, JoinType.And));
                if (!showCurrentEvents)
                {
                    builder.AddFilter(new MetaSearchInfo(MetaValueTypes.DateTime, endField, "#now", SearchCondition.LessThan, JoinType.And));
                }
            }
        }
        /// <summary>
        /// Sets item publication expiration filter.
        /// </summary>
        public void SetPublicationExpirationFilter()
        {
            // Adds published-on-or-before-now and expires-after-now statements with the #now
            // token, without removing earlier copies first; EnsureFilter calls it once when
            // building from the sentinel.
            ContentFilterBuilder builder = new ContentFilterBuilder(this);
            string pubField = EventsManager.ContentSettings[base.ProviderNameImpl].PublicationDateField;
            string expField = EventsManager.ContentSettings[base.ProviderNameImpl].ExpirationDateField;
            builder.AddFilter(new MetaSearchInfo(MetaValueTypes.DateTime, pubField, "#now", SearchCondition.LessOrEqual));
            builder.AddFilter(new MetaSearchInfo(MetaValueTypes.DateTime, expField, "#now", SearchCondition.GreaterThan));
        }
        /// <summary>
        /// Gets the show past events flag by inspecting the filter expression
        /// </summary>
        public bool GetShowPastEvents()
        {
            string endField = EventsManager.ContentSettings[base.ProviderNameImpl].EventEndField;
            ContentFilterBuilder builder = new ContentFilterBuilder(this);
            // Past events count as shown only when neither end >= now nor end > now is in the
            // filter; after SetFilterExpression(false, true, true) the first statement is present,
            // so this returns false.
            bool endFieldNowAndGreaterOrEqual = builder.FilterContainsStatement(new ContentFilterStatement(endField, "#now", ContentFilter.Condition.GreaterOrEqual, ContentFilter.JoinType.And));
            bool endFieldNowAndGreaterThan = builder.FilterContainsStatement(new ContentFilterStatement(endField, "#now", ContentFilter.Condition.GreaterThan, ContentFilter.JoinType.And));
            //true only if both conditions are false
            bool result = !endFieldNowAndGreaterOrEqual && !endFieldNowAndGreaterThan;
            return result;
        }
        /// <summary>
        /// Gets the ShowCurrentEvents flag by ispecting the expression
        /// </summary>
        public bool GetShowCurrentEvents()
        {
            string startField = EventsManager.ContentSettings[base.ProviderNameImpl].EventStartField;
            string endField = EventsManager.ContentSettings[base.ProviderNameImpl].EventEndField;
            ContentFilterBuilder builder = new ContentFilterBuilder(this);
            // Current events count as hidden when start > now or end < now is present, which
            // SetFilterExpression adds only when current events are hidden; with (false, false,
            // true) start > now is present, so this returns false.
            bool startFieldNowAndGreaterThan = builder.FilterContainsStatement(new ContentFilterStatement(startField, "#now", ContentFilter.Condition.GreaterThan, ContentFilter.JoinType.And));
            bool endFieldNowAndLessThan = builder.FilterContainsStatement(new ContentFilterStatement(endField, "#now", ContentFilter.Condition.LessThan, ContentFilter.JoinType.And));
            //true only if both conditions are false
            bool result = !startFieldNowAndGreaterThan && !endFieldNowAndLessThan;
            return result;
        }
        /// <summary>
        /// Gets the value of ShowFutureEvents by examining the filter expression
        /// </summary>
        public bool GetShowFutureEvents()
        {
            string startField = EventsManager.ContentSettings[base.ProviderNameImpl].EventStartField;
            ContentFilterBuilder builder = new ContentFilterBuilder(this);
            // Future events count as hidden when start <= now or start < now is present;
            // SetFilterExpression(true, true, false) adds start <= now, so this returns false.
            bool startFieldNowAndLessOrEqual = builder.FilterContainsStatement(new ContentFilterStatement(startField, "#now", ContentFilter.Condition.LessOrEqual, ContentFilter.JoinType.And));
            bool startFieldNowAndLessThan = builder.FilterContainsStatement(new ContentFilterStatement(startField, "#now", ContentFilter.Condition.LessThan, ContentFilter.JoinType.And));
            //true only if both conditions are false
            bool result = !startFieldNowAndLessOrEqual && !startFieldNowAndLessThan;
            return result;
        }

        #endregion

        #region Obsolete Members

        protected override void CreateSingleContent()
        {
            // Delegates to the base with no change.
            base.CreateSingleContent();
        }

        protected override void CreateContentList()
        {
            base.CreateContentList();
        }

        /// <summary>
        /// Gets or sets if to show past events
        /// </summary>
        [Obsolete("This property is obsolete. Use SetFilterExpression and GetShowPastEvents methods instead of this property.")]
        [Category("Obsolete members")]
        public bool ShowPastEvents
        {
            get { return this.showPastEvents; }
            set
            {
                // Each set rebuilds the time statements at once; because SetFilterExpression
                // removes all four first, successive sets replace rather than stack.
                this.showPastEvents = value;
                this.BuildFilterFromLegacyProperties();
            }
        }

        /// <summary>
        /// Gets or sets if to show current events
        /// </summary>
        [Obsolete("This property is obsolete. Use SetFilterExpression and GetShowCurrentEvents methods instead of this property.")]
        [Category("Obsolete members")]
        public bool ShowCurrentEvents
        {
            get { return this.showCurrentEvents; }
            set
            {
                this.showCurrentEvents = value;
                this.BuildFilterFromLegacyProperties();
            }
        }

        /// <summary>
        /// Gets or sets if to show future events
        /// </summary>
        [Category("Obsolete members")]
        [Obsolete("This property is obsolete. Use SetFilterExpression and GetShowFutureEvents methods instead of this property.")]
        public bool ShowFutureEvents
        {
            get { return this.showFutureEvents; }
            set
            {
                this.showFutureEvents = value;
                this.BuildFilterFromLegacyProperties();
            }
        }

        /// <summary>
        /// All three default to true, which adds no time statements.
        /// </summary>
        private bool showPastEvents = true;
        private bool showCurrentEvents = true;
        private bool showFutureEvents = true;

        [Obsolete("This method is obsolete. User ContentFilterBuilder to work add or remove filters.")]
        protected override IMetaSearchInfo[] CreateFilter()
        {
            List<IMetaSearchInfo> metaSearch = new List<IMetaSearchInfo>();

            //dont show expired and non publish items depending on the configuration
            string pubField = EventsManager.ContentSettings[base.ProviderNameImpl].PublicationDateField;
            string expField = EventsManager.ContentSettings[base.ProviderNameImpl].ExpirationDateField;

            // Unlike the builder-based methods, these statements carry DateTime.Now taken when the
            // filter is created, not the #now token.
            metaSearch.Add(new MetaSearchInfo(MetaValueTypes.DateTime, pubField, DateTime.Now, SearchCondition.LessOrEqual));
            metaSearch.Add(new MetaSearchInfo(MetaValueTypes.DateTime, expField, DateTime.Now, SearchCondition.GreaterThan));

            string startField = EventsManager.ContentSettings[base.ProviderNameImpl].EventStartField;
            string endField = EventsManager.ContentSettings[base.ProviderNameImpl].EventEndField;


            if (!this.ShowPastEvents)
            {
                metaSearch.Add(new MetaSearchInfo(MetaValueTypes.DateTime, endField, DateTime.Now, SearchCondition.GreaterOrEqual, JoinType.And));
                if (!this.ShowCurrentEvents)
                {
                    metaSearch.Add(new MetaSearchInfo(MetaValueTypes.DateTime, startField, DateTime.Now, SearchCondition.GreaterThan, JoinType.And));
                }
            }
            if (!this.ShowFutureEvents)
            {
                metaSearch.Add(new MetaSearchInfo(MetaValueTypes.DateTime, startField, DateTime.Now, SearchCondition.LessOrEqual, JoinType.And));
                if (!this.ShowCurrentEvents)
                {
                    metaSearch.Add(new MetaSearchInfo(MetaValueTypes.DateTime, endField, DateTime.Now, SearchCondition.LessThan, JoinType.And));
                }
            }
            // Base statements are appended after the publication and time statements.
            foreach (IMetaSearchInfo metaSearchItem in base.CreateFilter())
            {
                metaSearch.Add(metaSearchItem);
            }

            return metaSearch.ToArray();
        }

        protected override void BuildFilterFromLegacyProperties()
        {
            // Base legacy statements first, then the time statements from the three flags.
            base.BuildFilterFromLegacyProperties();
            this.SetFilterExpression(this.ShowPastEvents, this.ShowCurrentEvents, this.ShowFutureEvents);
        }
        #endregion
    }
}
