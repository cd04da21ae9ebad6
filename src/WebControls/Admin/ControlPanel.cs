/*
 * Runs the Events module's administration panel on top of the generic content control panel. The
 * eventsMode field selects one of three views: the inherited content list and edit UI, a month
 * scheduler bound through an ObjectDataSource to EventsManager, or a form for map provider
 * settings. CreateChildControls picks the view each time the child controls are built. Event
 * handlers change eventsMode, Mode or isWorkingWithEventsScheduler and then reset
 * ChildControlsCreated, so the hierarchy is rebuilt for the new view later in the same request.
 * The view mode, the filters, the scheduler's date window and a snapshot of the edit form survive
 * postbacks through a ten-slot control state array. Messages set by handlers are pushed to the
 * current view during PreRender.
 */
namespace Telerik.Events.WebControls.Admin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Engine;
    using Telerik.Cms.Engine.Security;
    using Telerik.Cms.Engine.WebControls;
    using Telerik.Cms.Web.UI;
    using Telerik.Events;
    using Telerik.Events.Configuration;
    using Telerik.Events.Resources;
    using Telerik.Framework.Web;
    using Telerik.Security.Permissions;
    using Telerik.Web;
    using Telerik.Web.UI;

    /// <summary>
    /// Represents a control, which provides interface for all Events' administration operations.
    /// </summary>
    /// <remarks>
    ///     ControlPanel is a naming container, which contains three optional controls (ListCnt, EditCnt and
    ///     DetailsCnt). These three controls must be named as defined above to make them participate in the naming container.
    ///     Each of these controls defines part of the Events module UI.
    /// </remarks>
    /// <seealso cref="ListCnt">ListCnt container</seealso>
    /// <seealso cref="EditCnt">EditCnt container</seealso>
    /// <seealso cref="DetailsCnt">DetailsCnt container</seealso>
    [ToolboxItem(false)]
    [Obsolete("This control is obsolete. Please use EventsControlPanel instead.")]
    public class ControlPanel : Telerik.Cms.Engine.WebControls.Admin.ControlPanel
    {
        #region Fields 

        /// <summary>
        /// Created or replaced in CreateChildControls for the current provider. It then serves as
        /// the data source object, the permission source and the metadata source, so members that
        /// use it expect CreateChildControls to have run first.
        /// </summary>
        private EventsManager eventsManager;
        /// <summary>
        /// The current view. It is persisted in control state slot 1, and CreateChildControls may
        /// coerce it between EventsScheduler and EventsContent before building.
        /// </summary>
        private EventsDisplayMode eventsMode;
        /// <summary>
        /// Content item loaded in EditSubItem mode; its start and end metadata seed the edit form's
        /// date pickers.
        /// </summary>
        private IContent cntEvent;
        /// <summary>
        /// Snapshot of the edit form taken before the settings dialog replaces it. It is a struct,
        /// so it is never null, and it is persisted in control state slot 3.
        /// </summary>
        private EventTempState eventTempState;
        /// <summary>
        /// Set when the snapshot is taken and cleared right after CreateEventsContentView restores
        /// it, so the snapshot is applied once.
        /// </summary>
        private bool loadFromTempState;
        private ITemplate geomappingSettingsTemplate;
        /// <summary>
        /// Built by CreateGeomappingSettingsView and used by SaveGeomappingSettings and
        /// SetEventsMessage in the same request.
        /// </summary>
        private GeomappingSettingsContainer geomappingSettingsContainer;
        private ITemplate eventsSchedulerTemplate;
        /// <summary>
        /// Built by CreateEventsSchedulerView. Render, the scheduler event handlers and
        /// SetEventsMessage all reach the scheduler controls through it.
        /// </summary>
        private EventsSchedulerContainer eventsSchedulerContainer;
        /// <summary>
        /// Copies of the base filter, tag filter and category filter, taken whenever the content
        /// view is chosen. They are kept in control state so the scheduler view and Render can
        /// still apply them after the view switches.
        /// </summary>
        private string eventsFilterExpression;
        private string eventsTagFilter;
        private string eventsCategoryFilter;
        /// <summary>
        /// Start time used for a new event in AddSubItem mode. It defaults to the current time, and
        /// EventsScheduler_FormCreating replaces it with the clicked slot's start.
        /// </summary>
        private DateTime newEventStart = DateTime.Now;
        /// <summary>
        /// In Explore mode this flag decides whether CreateChildControls shows the scheduler or the
        /// content list. It is persisted in control state slot 2.
        /// </summary>
        private bool isWorkingWithEventsScheduler;
        /// <summary>
        /// Message text and mode set by command and scheduler handlers and applied in OnPreRender.
        /// Neither is persisted, so each request starts without a message.
        /// </summary>
        private string messageText;
        private MessageMode messageMode;
        /// <summary>
        /// Subject of the appointment being deleted. It is recorded by
        /// EventsScheduler_AppointmentDelete and read by dataSource_Deleted to build the success
        /// message.
        /// </summary>
        private string deleteEventTitle;
        /// <summary>
        /// Map provider values. Only SaveGeomappingSettings fills them, and they are not part of
        /// control state, so on other requests they are null when CreateEventsContentView hands
        /// them to the map editor.
        /// </summary>
        private string googleMapsAPIKey;
        private string googleMapsAPIUrl;
        private string yahooMapsAPIKey;
        private string yahooMapsAPIUrl;
        private string liveMapsAPIUrl;
        /// <summary>
        /// Date window passed to GetEvents for the scheduler. MinValue and MaxValue leave the query
        /// unbounded until EventsScheduler_NavigationComplete narrows it; both values are persisted
        /// in slots 8 and 9.
        /// </summary>
        private DateTime from = DateTime.MinValue;
        private DateTime to = DateTime.MaxValue;

        #endregion Fields 

        #region Contructors (1) 

        /// <summary>
        /// Initializes a new instance of the ControlPanel class.
        /// </summary>
        public ControlPanel()
        {
            // Registers a single command panel bound to this control. Several handlers refresh
            // CommandPanels[0] after they switch views, so that entry must stay first.
            this.commandPnls = new ICommandPanel[] { new CommandPanel(this) };
        }

        #endregion Contructors 

        #region Properties 

        /// <summary>
        /// Gets the title of the app.
        /// </summary>
        /// <returns>The title of the app</returns>
        public override string Title
        {
            get
            {
                // The title is computed once and cached in titleImpl: the provider name, or the
                // default provider when none is set, with underscores turned into spaces (for
                // example "Events_Archive" becomes "Events Archive"). The scheduler and settings
                // views write titleImpl directly, so Title then returns their breadcrumb instead.
                if (String.IsNullOrEmpty(this.titleImpl))
                {
                    this.titleImpl = String.IsNullOrEmpty(this.ProviderName) ? EventsManager.DefaultContentProvider : this.ProviderName;
                    this.titleImpl = this.titleImpl.Replace('_', ' ');
                }
                return this.titleImpl;
            }
        }

        /// <summary>
        /// Gets or sets the EventsDisplayMode.
        /// </summary>
        /// <value>The EventsDisplayMode.</value>
        public EventsDisplayMode EventsMode
        {
            get
            {
                // Plain accessor. A value set here only takes effect the next time
                // CreateChildControls runs, and it may still be coerced there.
                return this.eventsMode;
            }
            set
            {
                this.eventsMode = value;
            }
        }

        #region Element Shortcuts
        /// <summary>
        /// Gets the Street field of the new Event if any.
        /// </summary>
        public ITextControl Street
        {
            get
            {
                // Every element shortcut works the same way: it looks up the meta field control by
                // the manager's field key in the edit container and casts it to the expected
                // control type. The result is null when there is no edit container. A control of
                // another type under that key makes the cast throw, and a missing control yields
                // null.
                if (this.EditCnt != null)
                {
                    // eventsManager supplies the field key, so these shortcuts are only usable
                    // after CreateChildControls has created the manager.
                    return (ITextControl)base.EditCnt.MetaFields.GetControl(this.eventsManager.StreetField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the City field of the new Event if any.
        /// </summary>
        public ITextControl City
        {
            get
            {
                if (this.EditCnt != null)
                {
                    return (ITextControl)base.EditCnt.MetaFields.GetControl(this.eventsManager.CityField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Country field of the new Event if any.
        /// </summary>
        public ListControl Country
        {
            get
            {
                if (this.EditCnt != null)
                {
                    return (ListControl)base.EditCnt.MetaFields.GetControl(this.eventsManager.CountryField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the State field of the new Event if any.
        /// </summary>
        public ListControl State
        {
            get
            {
                if (this.EditCnt != null)
                {
                    return (ListControl)base.EditCnt.MetaFields.GetControl(this.eventsManager.StateField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Start Date and Time field of the new Event if any.
        /// </summary>
        public RadDateTimePicker EventStart
        {
            get
            {
                if (this.EditCnt != null)
                {
                    // CreateEventsContentView writes this picker, and the SaveContent branch of
                    // button_Command reads it to check that the start comes before the end.
                    return (RadDateTimePicker)base.EditCnt.MetaFields.GetControl(this.eventsManager.EventStartField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the End Date and Time field of the new Event if any.
        /// </summary>
        public RadDateTimePicker EventEnd
        {
            get
            {
                if (this.EditCnt != null)
                {
                    return (RadDateTimePicker)base.EditCnt.MetaFields.GetControl(this.eventsManager.EventEndField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the publication date field of the new content.
        /// </summary>
        public RadDatePicker Publication_Date
        {
            get
            {
                if (this.EditCnt != null)
                {
                    // The SaveContent branch of button_Command compares this value with
                    // Expiration_Date to keep the publication date before the expiration date.
                    return (RadDatePicker)base.EditCnt.MetaFields.GetControl(this.eventsManager.PublicationDateField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the expiration date field of the new content.
        /// </summary>
        public RadDatePicker Expiration_Date
        {
            get
            {
                if (this.EditCnt != null)
                {
                    return (RadDatePicker)base.EditCnt.MetaFields.GetControl(this.eventsManager.ExpirationDateField, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the GeomappingEditor field of the new Event if any.
        /// </summary>
        public GeomappingEditor GeomappingData
        {
            get
            {
                if (this.EditCnt != null)
                {
                    // CreateEventsContentView passes the address controls and provider settings to
                    // this editor and listens for its ShowGeomappingSettings event.
                    return (GeomappingEditor)base.EditCnt.MetaFields.GetControl(this.eventsManager.GeomappingDataField, true);
                }
                return null;
            }
        }
        #endregion Element Shortcuts

        #region Hooks
        /// <summary>
        /// Gets or sets the Geomapping settings template path.
        /// </summary>
        /// <value>The Geomapping settings template path.</value>
        public virtual string GeomappingSettingsTemplatePath
        {
            get
            {
                // Lookup order: a path set through the setter in ViewState, then the manager's
                // configured template path, then an empty string. Before CreateChildControls has
                // created the manager, only the ViewState value can be found. The getter never
                // returns null.
                string path = (string)this.ViewState["GeomappingSettingsTemplatePath"];

                if (String.IsNullOrEmpty(path))
                {
                    if (this.eventsManager != null)
                    {
                        path = this.eventsManager.SettingsElement.GeomappingSettingsTemplate;
                    }
                }

                if (!String.IsNullOrEmpty(path))
                {
                    return path;
                }

                return String.Empty;
            }
            set
            {
                this.ViewState["GeomappingSettingsTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Gets the Geomapping settings template.
        /// </summary>
        /// <value>The Geomapping settings template.</value>
        public virtual ITemplate GeomappingSettingsTemplate
        {
            get
            {
                if (this.geomappingSettingsTemplate == null)
                {
                    // The template is resolved from the path once and cached. A later change to
                    // GeomappingSettingsTemplatePath has no effect unless a template is assigned
                    // through the setter. DefaultGeomappingSettingsTemplate is the type handed to
                    // GetTemplate.
                    this.geomappingSettingsTemplate = ControlUtils.GetTemplate<DefaultGeomappingSettingsTemplate>(this.GeomappingSettingsTemplatePath);
                }

                return this.geomappingSettingsTemplate;
            }
            set
            {
                this.geomappingSettingsTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the Events Scheduler template path.
        /// </summary>
        /// <value>The Events Scheduler template path.</value>
        public virtual string EventsSchedulerTemplatePath
        {
            get
            {
                // Only null falls through here, so an explicitly stored empty string is returned
                // as it is. Otherwise each call builds a new EventsManager for the current
                // provider just to read its configured path, rather than using the eventsManager
                // field.
                object path = this.ViewState["EventsSchedulerTemplatePath"];

                if (path != null)
                {
                    return (string)path;
                }

                return new EventsManager(this.ProviderName).SettingsElement.EventsSchedulerTemplate;
            }
            set
            {
                this.ViewState["EventsSchedulerTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Gets the Events Scheduler template.
        /// </summary>
        /// <value>The Events Scheduler template.</value>
        [Description("Events scheduler template")]
        [TemplateContainer(typeof(ControlPanel))]
        [Browsable(false)]
        [DefaultValue(typeof(ITemplate), "")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate EventsSchedulerTemplate
        {
            get
            {
                if (this.eventsSchedulerTemplate == null)
                {
                    // Cached in the same way as the geomapping template, so the path is read only
                    // on first access.
                    this.eventsSchedulerTemplate = ControlUtils.GetTemplate<DefaultEventsSchedulerTemplate>(this.EventsSchedulerTemplatePath);
                }

                return this.eventsSchedulerTemplate;
            }
            set
            {
                this.eventsSchedulerTemplate = value;
            }
        }
        #endregion Hooks

        #region State properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is working with events scheduler.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is working with events scheduler; otherwise, <c>false</c>.
        /// </value>
        public bool IsWorkingWithEventsScheduler
        {
            get
            {
                // Setting the flag only changes the view on the next CreateChildControls, and only
                // when Mode is Explore.
                return this.isWorkingWithEventsScheduler;
            }
            set
            {
                this.isWorkingWithEventsScheduler = value;
            }
        }

        #endregion State properties

        #endregion Properties 

        #region Protected methods 

        /// <summary>
        /// Loads the control state.
        /// </summary>
        /// <param name="savedState">The saved control state.</param>
        protected override void LoadControlState(object savedState)
        {
            // Reads the slots in the same order SaveControlState writes them, so the two indexes
            // must change together. If no state is saved, every field keeps its initial value,
            // including the unbounded from and to.
            if (savedState != null)
            {
                object[] state = (object[])savedState;

                // The base panel's own state sits in slot 0 and is restored before this control's
                // fields.
                base.LoadControlState(state[0]);
                this.eventsMode = (EventsDisplayMode)state[1];
                this.isWorkingWithEventsScheduler = (bool)state[2];
                // The snapshot struct comes back boxed, which is why EventTempState is marked
                // Serializable.
                this.eventTempState = (EventTempState)state[3];
                this.loadFromTempState = (bool)state[4];
                this.eventsFilterExpression = (string)state[5];
                this.eventsTagFilter = (string)state[6];
                this.eventsCategoryFilter = (string)state[7];
                this.from = (DateTime)state[8];
                this.to = (DateTime)state[9];
            }
        }

        /// <summary>
        /// When overridden in a derived class, saves any control state changes that have occurred since the time the page was posted back to the server.
        /// </summary>
        ///	<returns>
        /// Returns the control's current state. If there is no state associated with the control, this method returns null.
        /// </returns>
        protected override object SaveControlState()
        {
            // Ten slots: slot 0 holds the base state and slots 1 to 9 hold this control's fields.
            // A new persisted field needs a larger array here and a matching cast in
            // LoadControlState.
            object[] state = new object[10];

            state[0] = base.SaveControlState();
            state[1] = this.eventsMode;
            state[2] = this.isWorkingWithEventsScheduler;
            state[3] = this.eventTempState;
            state[4] = this.loadFromTempState;
            state[5] = this.eventsFilterExpression;
            state[6] = this.eventsTagFilter;
            state[7] = this.eventsCategoryFilter;
            state[8] = this.from;
            state[9] = this.to;

            return state;
        }

        /// <summary>
        /// Handles the <see cref="E:System.Web.UI.Control.PreRender"/> event and makes final calculations and preparation before rendering.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The scheduler view needs its client script and a startup call that receives the
            // control's client ID and the delete confirmation text. CreateEventsSchedulerView
            // turns off the scheduler's own confirmation and names ConfirmEventDelete as its
            // client handler.
            if (this.eventsMode == EventsDisplayMode.EventsScheduler)
            {
                this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "Telerik.Events.Resources.EventsScheduler.js");
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "create", String.Format("EventsScheduler.Create(\"{0}\", \"{1}\");", this.ClientID, Messages.EventDeleteConfirmation), true);
            }

            // Runs after all postback handlers, so a message set by any handler in this request
            // reaches whichever view is now current. messageMode is used even if no handler set
            // it.
            this.SetEventsMessage(this.messageMode);
        }

        /// <summary>
        /// Renders the control to the specified HTML writer.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // Only the scheduler view gets a filter-based title, and only when both the manager
            // and the container exist. The appointment count is read before the filters are shown
            // so it can appear in the search result title.
            if (this.eventsMode == EventsDisplayMode.EventsScheduler && this.eventsManager != null && this.eventsSchedulerContainer != null)
            {
                int count = this.eventsSchedulerContainer.EventsScheduler.Appointments.Count;

                if (!String.IsNullOrEmpty(this.eventsFilterExpression))
                {
                    // When the stored filter expression parses into at least one term, the first
                    // term's key and value are put back into the search controls. For example, a
                    // search built by SearchFromScheduler as "Title ~ board" shows Title as the
                    // field and board as the words. If nothing parses, the title reports an
                    // invalid search field.
                    IMetaSearchInfo[] filter = this.eventsManager.Content.GetFilter(this.eventsFilterExpression);

                    if (filter.Length > 0)
                    {
                        this.eventsSchedulerContainer.SearchField.SelectedValue = filter[0].Key;
                        this.eventsSchedulerContainer.SearchWords.Text = filter[0].Value.ToString();
                        this.eventsSchedulerContainer.Title.Text = String.Format(Messages.SearchQueryResult,
                            this.eventsSchedulerContainer.SearchField.Text,
                            this.eventsSchedulerContainer.SearchWords.Text,
                            count
                            );
                    }
                    else
                    {
                        this.eventsSchedulerContainer.Title.Text = String.Format(Messages.NoValidType, this.eventsSchedulerContainer.SearchField.Text);
                    }
                }

                // A tag filter and then a category filter each replace the title, so when both are
                // set the category text wins.
                if (!String.IsNullOrEmpty(this.eventsTagFilter))
                {
                    this.eventsSchedulerContainer.Title.Text = Messages.Tag + " : " + this.eventsTagFilter;
                }
                if (!String.IsNullOrEmpty(this.eventsCategoryFilter))
                {
                    this.eventsSchedulerContainer.Title.Text = Messages.Category + " : " + this.eventsCategoryFilter;
                }
            }

            // Base rendering runs last, so the title text set above is part of the output.
            base.Render(writer);
        }
        #endregion Protected methods

        #region Private methods 

        /// <summary>
        /// Creates the control hierarchy required for rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The manager is recreated when none exists yet or when the provider name has changed
            // since it was created.
            if (this.eventsManager == null || this.eventsManager.SettingsElement.ProviderName != this.ProviderName)
            {
                this.eventsManager = new EventsManager(this.ProviderName);
            }
            if (this.isWorkingWithEventsScheduler && this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.Explore)
            {
                // Both the settings page and the settings dialog keep their mode while the
                // scheduler flag is set in Explore; every other mode shows the scheduler.
                if (this.eventsMode != EventsDisplayMode.GeomappingSettings && this.eventsMode != EventsDisplayMode.GeomappingSettingsDialog)
                {
                    this.eventsMode = EventsDisplayMode.EventsScheduler;
                }
            }
            else
            {
                // Outside Explore, or when the scheduler flag is off, a scheduler mode falls back
                // to the content view. For example, switching Mode to AddSubItem always ends on
                // the content edit form. The two settings modes are kept.
                if (this.eventsMode == EventsDisplayMode.EventsScheduler)
                {
                    this.eventsMode = EventsDisplayMode.EventsContent;
                }
            }

            // Snapshot the base filters while the content view is active so they persist in
            // control state for the scheduler view and Render.
            if (this.eventsMode == EventsDisplayMode.EventsContent)
            {
                this.eventsFilterExpression = base.FilterExpression;
                this.eventsTagFilter = base.TagFilter;
                this.eventsCategoryFilter = this.CategoryFilter;
            }

            switch (this.eventsMode)
            {
                case EventsDisplayMode.GeomappingSettings:
                case EventsDisplayMode.GeomappingSettingsDialog:
                    this.CreateGeomappingSettingsView();
                    break;

                case EventsDisplayMode.EventsScheduler:
                    this.CreateEventsSchedulerView();
                    break;

                case EventsDisplayMode.EventsContent:
                    this.CreateEventsContentView();
                    break;
            }
        }

        /// <summary>
        /// Creates the events content view.
        /// </summary>
        private void CreateEventsContentView()
        {
            // Clearing first ensures that controls left from another view do not remain when the
            // base builds the list or edit UI.
            this.Controls.Clear();
            base.CreateChildControls();

            // When editing, the item is loaded by itemId and its stored start and end are copied
            // into the pickers as DateTime values.
            if (this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.EditSubItem)
            {
                this.cntEvent = this.eventsManager.Content.GetContent(this.itemId);
                this.EventStart.SelectedDate = (DateTime)cntEvent.GetMetaData(this.eventsManager.EventStartField);
                this.EventEnd.SelectedDate = (DateTime)cntEvent.GetMetaData(this.eventsManager.EventEndField);
            }

            // Both the add and edit forms connect the map editor to the address controls and the
            // current provider settings. The settings handler is attached again on every rebuild
            // because the editor control is recreated each time.
            if (this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.AddSubItem || this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.EditSubItem)
            {
                if (this.GeomappingData != null)
                {
                    this.GeomappingData.Street = this.Street;
                    this.GeomappingData.City = this.City;
                    this.GeomappingData.Country = this.Country;
                    this.GeomappingData.State = this.State;
                    this.GeomappingData.GoogleMapsAPIKey = this.googleMapsAPIKey;
                    this.GeomappingData.GoogleMapsAPIUrl = this.googleMapsAPIUrl;
                    this.GeomappingData.YahooMapsAPIKey = this.yahooMapsAPIKey;
                    this.GeomappingData.YahooMapsAPIUrl = this.yahooMapsAPIUrl;
                    this.GeomappingData.LiveMapsAPIUrl = this.liveMapsAPIUrl;

                    this.GeomappingData.ShowGeomappingSettings += new EventHandler(this.GeomappingData_ShowGeomappingSettings);
                }

                // A new event starts at newEventStart and lasts one hour. For example, clicking
                // the 10:00 slot in the scheduler pre-fills 10:00 to 11:00.
                if (this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.AddSubItem && this.EventStart != null)
                {
                    this.EventStart.SelectedDate = this.newEventStart;
                    this.EventEnd.SelectedDate = newEventStart.AddHours(1);
                }

                // Restores the form that was stashed before the settings dialog opened, then
                // clears the flag so later rebuilds keep the posted values instead.
                if (this.loadFromTempState && this.EditCnt != null)
                {
                    this.LoadContentFromTempState();
                    this.loadFromTempState = false;
                }
            }
            else if (this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.Explore && this.ListCnt != null)
            {
                // Showing the list clears the scheduler flag. The list template must contain a tab
                // strip named eventsTabStrip, whose click handler can switch to the scheduler.
                this.isWorkingWithEventsScheduler = false;
                RadTabStrip eventsTabStrip = this.ListCnt.FindRequiredControl<RadTabStrip>("eventsTabStrip");
                eventsTabStrip.TabClick += new RadTabStripEventHandler(this.EventsTabStrip_TabClick);
            }
        }

        /// <summary>
        /// Creates the events scheduler view.
        /// </summary>
        private void CreateEventsSchedulerView()
        {
            this.Controls.Clear();
            // The breadcrumb is the provider name, the separator and the scheduler caption, with
            // underscores turned into spaces across the whole string. It overrides the cached
            // Title.
            this.titleImpl = this.ProviderName + " > " + Messages.EventsScheduler;
            this.titleImpl = this.titleImpl.Replace('_', ' ');

            this.eventsSchedulerContainer = new EventsSchedulerContainer(this);
            // The template must be instantiated before the container's properties look up child
            // controls by ID.
            this.EventsSchedulerTemplate.InstantiateIn(this.eventsSchedulerContainer);

            // Search is wired only when the template has all three optional search controls. The
            // field list is filled with searchable meta keys only when it is empty, so existing
            // items are not duplicated.
            if (this.eventsSchedulerContainer.CanSearch)
            {
                ListControl filterControl = this.eventsSchedulerContainer.SearchField;
                if (filterControl.Items.Count == 0)
                {
                    foreach (IMetaInfo metaInfo in this.eventsManager.Content.MetaKeys.Values)
                    {
                        if (metaInfo.Searchable)
                        {
                            filterControl.Items.Add(new ListItem(metaInfo.Caption, metaInfo.Key));
                        }
                    }
                }

                this.eventsSchedulerContainer.SearchButton.CommandName = "SearchFromScheduler";
                this.eventsSchedulerContainer.SearchButton.Command += new CommandEventHandler(this.button_Command);
            }

            this.eventsSchedulerContainer.EventsScheduler.SelectedView = SchedulerViewType.MonthView;

            // The data source names the manager type but receives the existing eventsManager
            // through ObjectCreating. That way the FilterExpression set below applies to
            // GetEvents.
            ObjectDataSource dataSource = new ObjectDataSource();
            dataSource.ID = "EventsDataSource";
            dataSource.TypeName = "Telerik.Events.EventsManager";
            dataSource.SelectMethod = "GetEvents";
            // GetEvents receives an empty sort expression and the from/to window, plus tagName
            // when a tag filter exists. DeleteEvent receives deleteContentItem as true, so
            // deleting an appointment also deletes its content item. Parameter values are strings
            // converted by their TypeCode.
            dataSource.SelectParameters.Add("sortExpression", String.Empty);
            dataSource.DeleteMethod = "DeleteEvent";
            dataSource.DeleteParameters.Add("deleteContentItem", TypeCode.Boolean, true.ToString());
            dataSource.SelectParameters.Add("from", TypeCode.DateTime, this.from.ToString());
            dataSource.SelectParameters.Add("to", TypeCode.DateTime, this.to.ToString());

            if (!String.IsNullOrEmpty(this.eventsTagFilter))
            {
                dataSource.SelectParameters.Add("tagName", this.eventsTagFilter);
            }
            dataSource.Deleted += new ObjectDataSourceStatusEventHandler(this.dataSource_Deleted);
            dataSource.ObjectCreating += new ObjectDataSourceObjectEventHandler(this.eventsDataSource_ObjectCreating);
            // dataSource_Selecting replaces from and to at select time. This is needed because
            // NavigationComplete can move the window after these parameters were added.
            dataSource.Selecting += new ObjectDataSourceSelectingEventHandler(this.dataSource_Selecting);
            // Set before binding so the scheduler shows the same subset as the last content list
            // search.
            this.eventsManager.FilterExpression = this.eventsFilterExpression;
            this.eventsSchedulerContainer.Controls.Add(dataSource);

            // The Create right also grants scheduler-level delete and edit. For example, a user
            // with Create but not Modify can still drag appointments, unless
            // EventsScheduler_AppointmentDataBound then denies it for the specific item.
            GlobalPermission permission = this.GetPermission();
            bool allowInsert = permission.CheckDemand(CrudRights.Create);
            bool allowDelete = permission.CheckDemand(CrudRights.Delete) || allowInsert;
            bool allowEdit = permission.CheckDemand(CrudRights.Modify) || allowInsert;

            // The scheduler template's tab strip uses index 0 to return to the list;
            // CreateNewButton's command is handled in button_Command, and the button is hidden
            // without the Create right.
            this.eventsSchedulerContainer.EventsTabStrip.TabClick += new RadTabStripEventHandler(this.EventsTabStrip_TabClick);
            this.eventsSchedulerContainer.CreateNewButton.Command += new CommandEventHandler(this.button_Command);
            this.eventsSchedulerContainer.CreateNewButton.CommandName = "CreateNew";
            ((WebControl)this.eventsSchedulerContainer.CreateNewButton).Visible = allowInsert;

            // Single-date selection with auto postback, so choosing a day posts back once and
            // moves the scheduler there. DayRender highlights days that have events.
            this.eventsSchedulerContainer.EventsSchedulerDateSelector.AutoPostBack = true;
            this.eventsSchedulerContainer.EventsSchedulerDateSelector.EnableMultiSelect = false;
            this.eventsSchedulerContainer.EventsSchedulerDateSelector.SelectionChanged += new Telerik.Web.UI.Calendar.SelectedDatesEventHandler(this.EventsSchedulerDateSelector_SelectionChanged);
            this.eventsSchedulerContainer.EventsSchedulerDateSelector.DayRender += new Telerik.Web.UI.Calendar.DayRenderEventHandler(this.EventsSchedulerDateSelector_DayRender);

            // The scheduler reads these properties by name from each item returned by GetEvents.
            // ID must convert to a Guid, because the handlers cast it to one.
            this.eventsSchedulerContainer.EventsScheduler.DataSourceID = dataSource.ID;
            this.eventsSchedulerContainer.EventsScheduler.DataKeyField = "ID";
            this.eventsSchedulerContainer.EventsScheduler.DataSubjectField = "EventTitle";
            this.eventsSchedulerContainer.EventsScheduler.DataStartField = "Start";
            this.eventsSchedulerContainer.EventsScheduler.DataEndField = "End";

            this.eventsSchedulerContainer.EventsScheduler.AllowDelete = allowDelete;
            this.eventsSchedulerContainer.EventsScheduler.AllowInsert = allowInsert;
            this.eventsSchedulerContainer.EventsScheduler.AllowEdit = allowEdit;
            // The built-in confirmation is off; OnPreRender registers the client-side one instead.
            this.eventsSchedulerContainer.EventsScheduler.DisplayDeleteConfirmation = false;
            this.eventsSchedulerContainer.EventsScheduler.OnClientAppointmentDeleting = "ConfirmEventDelete";

            this.eventsSchedulerContainer.EventsScheduler.FormCreating += new SchedulerFormCreatingEventHandler(this.EventsScheduler_FormCreating);
            this.eventsSchedulerContainer.EventsScheduler.AppointmentUpdate += new AppointmentUpdateEventHandler(this.EventsScheduler_AppointmentUpdate);
            this.eventsSchedulerContainer.EventsScheduler.AppointmentDelete += new AppointmentDeleteEventHandler(this.EventsScheduler_AppointmentDelete);
            this.eventsSchedulerContainer.EventsScheduler.AppointmentDataBound += new AppointmentDataBoundEventHandler(this.EventsScheduler_AppointmentDataBound);
            this.eventsSchedulerContainer.EventsScheduler.NavigationComplete += new SchedulerNavigationCompleteEventHandler(this.EventsScheduler_NavigationComplete);
            this.Controls.Add(this.eventsSchedulerContainer);

            // Set at the end so the next Explore request rebuilds this scheduler view again.
            this.isWorkingWithEventsScheduler = true;
        }

        /// <summary>
        /// Creates the geomapping settings view.
        /// </summary>
        private void CreateGeomappingSettingsView()
        {
            this.Controls.Clear();
            // Unlike the scheduler breadcrumb, underscores in the provider name are left as they
            // are here.
            this.titleImpl = this.ProviderName + " > " + Messages.GeomappingSettings;

            this.geomappingSettingsContainer = new GeomappingSettingsContainer(this);
            this.GeomappingSettingsTemplate.InstantiateIn(this.geomappingSettingsContainer);

            // The save button's command goes to button_Command, which routes it to
            // SaveGeomappingSettings.
            this.geomappingSettingsContainer.Save.CommandName = "SaveGeomappingSettings";
            this.geomappingSettingsContainer.Save.Command += new CommandEventHandler(this.button_Command);

            // The text boxes are filled from the current configuration every time the view is
            // built.
            this.LoadGeomappingSettings();

            this.Controls.Add(this.geomappingSettingsContainer);

            // As a standalone page the dialog commands are hidden. As a dialog opened from the
            // edit form, they are shown and Cancel returns to that form.
            switch (this.eventsMode)
            {
                case EventsDisplayMode.GeomappingSettings:
                    this.geomappingSettingsContainer.PlhDialogCommands.Visible = false;
                    break;

                case EventsDisplayMode.GeomappingSettingsDialog:
                    this.geomappingSettingsContainer.PlhDialogCommands.Visible = true;
                    this.geomappingSettingsContainer.CancelButton1.Click += new EventHandler(this.GeomappingSettingsCancelButton1_Click);
                    break;
            }
        }

        /// <summary>
        /// Loads the content from temporary state.
        /// </summary>
        private void LoadContentFromTempState()
        {
            // Puts the editor content back first, then each meta field. The field is looked up by
            // key, honouring its Mandatory flag, and falls back to the meta field controls. Keys
            // missing from the snapshot give null through TryGetValue.
            this.EditCnt.Editor.Content = this.eventTempState.Content;

            Control field;
            ITextControl textControl;

            foreach (IMetaInfo metaInfo in this.eventsManager.Content.MetaKeys.Values)
            {
                field = this.EditCnt.GetField(metaInfo.Key, metaInfo.Mandatory);

                if (field == null)
                {
                    field = this.EditCnt.MetaFields.GetControl(metaInfo.Key, false);
                }

                object value;
                this.eventTempState.MetaData.TryGetValue(metaInfo.Key, out value);

                // The value type and the control's type pick the setter. Booleans go to a check
                // box or as text, dates go to a date input or picker or as text, and everything
                // else goes as text. A null value becomes false, DateTime.MinValue or an empty
                // string.
                switch (metaInfo.ValueType)
                {
                    case MetaValueTypes.Boolean:
                        if (field is ICheckBoxControl)
                        {
                            ((ICheckBoxControl)field).Checked = value != null && (bool)value;
                        }
                        else
                        {
                            textControl = field as ITextControl;
                            if (textControl != null)
                            {
                                textControl.Text = value == null ? String.Empty : value.ToString();
                            }
                        }
                        break;

                    case MetaValueTypes.DateTime:
                        if (field is RadDateInput)
                        {
                            ((RadDateInput)field).SelectedDate = value == null ? DateTime.MinValue : (DateTime)value;
                        }
                        if (field is RadDatePicker)
                        {
                            ((RadDatePicker)field).SelectedDate = value == null ? DateTime.MinValue : (DateTime)value;
                        }
                        else
                        {
                            textControl = field as ITextControl;
                            if (textControl != null)
                            {
                                textControl.Text = value == null ? String.Empty : value.ToString();
                            }
                        }
                        break;

                    default:
                        textControl = field as ITextControl;
                        if (textControl != null)
                        {
                            textControl.Text = value == null ? String.Empty : value.ToString();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Saves the content to temporary state.
        /// </summary>
        private void SaveContentToTempState()
        {
            // Starts a fresh dictionary each time, so only the most recent snapshot is kept. The
            // caller checks that EditCnt exists.
            this.eventTempState.Content = this.EditCnt.Editor.Content;
            this.eventTempState.MetaData = new Dictionary<string, object>();

            Control field;
            object value;
            ITextControl textControl;

            foreach (IMetaInfo metaInfo in this.eventsManager.Content.MetaKeys.Values)
            {
                // Fields are looked up without the mandatory flag here, with the same fallback to
                // the meta field controls as when loading.
                field = this.EditCnt.GetField(metaInfo.Key, false);

                if (field == null)
                {
                    field = this.EditCnt.MetaFields.GetControl(metaInfo.Key, false);
                }

                // The meta key's default value is kept unless a control of the matching type
                // provides a value. For example, a Boolean key shown as a checked check box stores
                // true.
                value = metaInfo.DefaultValue;

                switch (metaInfo.ValueType)
                {
                    case MetaValueTypes.Boolean:
                        if (field is ICheckBoxControl)
                        {
                            value = ((ICheckBoxControl)field).Checked;
                        }
                        break;

                    case MetaValueTypes.DateTime:

                        if (field is RadDateInput)
                        {
                            value = ((RadDateInput)field).SelectedDate;
                        }

                        if (field is RadDatePicker)
                        {
                            value = ((RadDatePicker)field).SelectedDate;
                        }
                        break;

                    default:
                        textControl = field as ITextControl;
                        if (textControl != null)
                        {
                            value = textControl.Text;
                        }
                        break;
                }

                // Null values are skipped, so on restore those keys come back as null and fall to
                // the type's empty value.
                if (value != null)
                {
                    this.eventTempState.MetaData.Add(metaInfo.Key, value);
                }
            }
        }

        /// <summary>
        /// Displays the specified events message.
        /// </summary>
        /// <param name="mode">The message mode.</param>
        private void SetEventsMessage(MessageMode mode)
        {
            // Sends the message to the current view's message control. The settings branch relies
            // on CreateGeomappingSettingsView having built the container in this request. The
            // content view shows it only on the add or edit form, and only when there is text.
            if (this.eventsMode == EventsDisplayMode.EventsScheduler && this.eventsSchedulerContainer != null)
            {
                this.eventsSchedulerContainer.MessageCtrl.Message = this.messageText;
                this.eventsSchedulerContainer.MessageCtrl.Mode = mode;
            }
            else if (this.eventsMode == EventsDisplayMode.GeomappingSettings || this.eventsMode == EventsDisplayMode.GeomappingSettingsDialog)
            {
                this.geomappingSettingsContainer.MessageCtrl.Message = this.messageText;
                this.geomappingSettingsContainer.MessageCtrl.Mode = mode;
            }
            else if (this.eventsMode == EventsDisplayMode.EventsContent)
            {
                if (this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.AddSubItem || this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.EditSubItem)
                {
                    if (!String.IsNullOrEmpty(this.messageText))
                    {
                        this.EditCnt.MessageCtrl1.Message = this.messageText;
                        this.EditCnt.MessageCtrl1.Mode = mode;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the Geomapping settings.
        /// </summary>
        private void SaveGeomappingSettings()
        {
            // Copies the typed values into the fields, so a content view built later in this
            // request passes them to the map editor.
            this.googleMapsAPIKey = this.geomappingSettingsContainer.GoogleMapsAPIKey.Text;
            this.googleMapsAPIUrl = this.geomappingSettingsContainer.GoogleMapsAPIUrl.Text;
            this.yahooMapsAPIKey = this.geomappingSettingsContainer.YahooMapsAPIKey.Text;
            this.yahooMapsAPIUrl = this.geomappingSettingsContainer.YahooMapsAPIUrl.Text;
            this.liveMapsAPIUrl = this.geomappingSettingsContainer.LiveSearchMapsAPIUrl.Text;

            bool settingsOK = this.eventsManager.SaveGeomappingSettings(this.googleMapsAPIKey,
                                                                        this.googleMapsAPIUrl,
                                                                        this.yahooMapsAPIKey,
                                                                        this.yahooMapsAPIUrl,
                                                                        this.liveMapsAPIUrl);

            // The manager's boolean result chooses between an information message and an error
            // message, which OnPreRender displays.
            if (settingsOK)
            {
                this.messageText = Messages.GeomappingSettingsUpdated_Success;
                this.messageMode = MessageMode.Information;
            }
            else
            {
                this.messageText = Messages.GeomappingSettingsUpdated_Failure;
                this.messageMode = MessageMode.Error;
            }
        }

        /// <summary>
        /// Loads the Geomapping settings.
        /// </summary>
        private void LoadGeomappingSettings()
        {
            // Each box shows the value currently held by the configuration handler, in the same
            // order SaveGeomappingSettings reads them back.
            this.geomappingSettingsContainer.GoogleMapsAPIKey.Text = ConfigHelper.Handler.GoogleMapsAPIKey;
            this.geomappingSettingsContainer.GoogleMapsAPIUrl.Text = ConfigHelper.Handler.GoogleMapsAPIUrl;
            this.geomappingSettingsContainer.YahooMapsAPIKey.Text = ConfigHelper.Handler.YahooMapsAPIKey;
            this.geomappingSettingsContainer.YahooMapsAPIUrl.Text = ConfigHelper.Handler.YahooMapsAPIUrl;
            this.geomappingSettingsContainer.LiveSearchMapsAPIUrl.Text = ConfigHelper.Handler.LiveSearchMapsAPIUrl;
        }

        /// <summary>
        /// Handles the Selecting event of the dataSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data. </param>
        private void dataSource_Selecting(object sender, EventArgs e)
        {
            ((ObjectDataSourceView)sender).SelectParameters["from"] = new Parameter("from", TypeCode.DateTime, this.from.ToString());
            ((ObjectDataSourceView)sender).SelectParameters["to"] = new Parameter("to", TypeCode.DateTime, this.to.ToString());
        }

        /// <summary>
        /// Handles the NavigationComplete event of the EventsScheduler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.SchedulerNavigationCompleteEventArgs"/> instance containing the event data.</param>
        private void EventsScheduler_NavigationComplete(object sender, SchedulerNavigationCompleteEventArgs e)
        {
            // The query window spans the visible range widened by three months on each side. For
            // example, a visible range of 1 March to 5 April loads events from 1 December of the
            // prior year to 5 July. DataBind then runs the select, where dataSource_Selecting
            // applies these values.
            this.from = this.eventsSchedulerContainer.EventsScheduler.VisibleRangeStart.AddMonths(-3);
            this.to = this.eventsSchedulerContainer.EventsScheduler.VisibleRangeEnd.AddMonths(3);

            this.eventsSchedulerContainer.EventsScheduler.DataBind();
        }

        /// <summary>
        /// Handles the TabClick event of the eventsTabStrip control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void EventsTabStrip_TabClick(object sender, EventArgs e)
        {
            // Index 0 on the scheduler's tab strip returns to the content list, and index 1 on the
            // list's tab strip opens the scheduler. Any other index changes nothing.
            if (this.eventsMode == EventsDisplayMode.EventsScheduler)
            {
                if (this.eventsSchedulerContainer.EventsTabStrip.SelectedIndex == 0)
                {
                    this.isWorkingWithEventsScheduler = false;

                    this.eventsMode = EventsDisplayMode.EventsContent;
                    this.Mode = Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.Explore;
                    // Resetting ChildControlsCreated makes CreateChildControls run again. There
                    // the scheduler flag together with Explore mode decides the view.
                    this.ChildControlsCreated = false;
                }
            }
            else if (this.eventsMode == EventsDisplayMode.EventsContent && this.Mode == Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.Explore)
            {
                RadTabStrip eventsTabStrip = this.ListCnt.FindRequiredControl<RadTabStrip>("eventsTabStrip");

                if (eventsTabStrip.SelectedIndex == 1)
                {
                    this.isWorkingWithEventsScheduler = true;

                    this.eventsMode = EventsDisplayMode.EventsScheduler;
                    this.Mode = Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.Explore;
                    this.ChildControlsCreated = false;
                }
            }
        }

        /// <summary>
        /// Handles the Command event of the command buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A CommandEventArgs that contains the event data.</param>
        protected override void button_Command(object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
            {
                // After saving, the dialog variant returns to the content view and refreshes the
                // first command panel; the standalone page stays on the settings view.
                case "SaveGeomappingSettings":
                    this.SaveGeomappingSettings();

                    if (this.eventsMode == EventsDisplayMode.GeomappingSettingsDialog)
                    {
                        this.eventsMode = EventsDisplayMode.EventsContent;
                        if (this.CommandPanels.Length > 0)
                        {
                            this.CommandPanels[0].Refresh();
                        }
                        this.ChildControlsCreated = false;
                    }
                    break;

                // Both checks run only when both dates have values, and equal dates also fail. For
                // example, a start and end of 10:00 and 10:00 are rejected. A failed check leaves
                // the base handler uncalled, so nothing is saved and the error shows on the edit
                // form.
                case "SaveContent":

                    DateTime? evtStart = this.EventStart.DateInput.SelectedDate;
                    DateTime? evtEnd = this.EventEnd.DateInput.SelectedDate;
                    if (evtStart.HasValue && evtEnd.HasValue && evtStart.GetValueOrDefault() >= evtEnd.GetValueOrDefault())
                    {
                        this.messageText = Messages.EventStartSmallerThanEventEnd;
                        this.messageMode = MessageMode.Error;
                        break;
                    }

                    DateTime? pubDate = this.Publication_Date.DateInput.SelectedDate;
                    // The publication date is read through the picker's DateInput, while the
                    // expiration date is read from the picker itself.
                    DateTime? expDate = this.Expiration_Date.SelectedDate;

                    if (pubDate.HasValue && expDate.HasValue && pubDate.GetValueOrDefault() >= expDate.GetValueOrDefault())
                    {
                        this.messageText = Messages.PublicationDateSmallerThanExpirationDate;
                        this.messageMode = MessageMode.Error;
                        break;
                    }
                    base.button_Command(sender, e);
                    break;

                case "CreateNew":

                    // The add form is chosen before the base handler runs, so the base handler
                    // sees AddSubItem and the content view.
                    this.Mode = Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.AddSubItem;
                    this.eventsMode = EventsDisplayMode.EventsContent;
                    base.button_Command(sender, e);
                    break;

                case "SearchFromScheduler":
                    ListControl filterControl = this.eventsSchedulerContainer.SearchField;
                    // Builds the base filter as key, operator and words. Short and long text keys
                    // get " ~ " and other types get " = ". For example, a ShortText key Title with
                    // the words board gives "Title ~ board". The selected key must exist in
                    // MetaKeys.
                    if (filterControl != null && this.eventsSchedulerContainer.SearchWords != null && this.eventsSchedulerContainer.SearchWords.Text.Length > 0)
                    {
                        base.FilterExpression = filterControl.SelectedValue;

                        switch (this.eventsManager.Content.MetaKeys[filterControl.SelectedValue].ValueType)
                        {
                            case MetaValueTypes.ShortText:
                            case MetaValueTypes.LongText:
                                base.FilterExpression += " ~ ";
                                break;

                            default:
                                base.FilterExpression += " = ";
                                break;
                        }

                        base.FilterExpression += this.eventsSchedulerContainer.SearchWords.Text;
                    }
                    // The view always returns to the content list, even when no words were
                    // entered, in which case the previous filter stays. The content view then
                    // copies the base filter into eventsFilterExpression.
                    this.eventsMode = EventsDisplayMode.EventsContent;
                    this.isWorkingWithEventsScheduler = false;
                    this.ChildControlsCreated = false;
                    break;

                default:
                    base.button_Command(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the EventsSchedulerDateSelector control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.Calendar.SelectedDatesEventArgs"/> instance containing the event data.</param>
        private void EventsSchedulerDateSelector_SelectionChanged(object sender, Telerik.Web.UI.Calendar.SelectedDatesEventArgs e)
        {
            // Only moves the scheduler when the calendar actually has a selected date.
            if (this.eventsSchedulerContainer.EventsSchedulerDateSelector.SelectedDates.Count > 0)
            {
                this.eventsSchedulerContainer.EventsScheduler.SelectedDate = this.eventsSchedulerContainer.EventsSchedulerDateSelector.SelectedDate;
            }
        }

        /// <summary>
        /// Handles the DayRender event of the EventsSchedulerDateSelector control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.Calendar.DayRenderEventArgs"/> instance containing the event data.</param>
        private void EventsSchedulerDateSelector_DayRender(object sender, Telerik.Web.UI.Calendar.DayRenderEventArgs e)
        {
            DateTime date = e.Day.Date;
            // Spans the whole day, from 00:00:00 to 23:59:59. Any event found adds the eventDate
            // CSS class to the cell. The manager is queried once for each rendered day.
            DateTime from = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
            DateTime to = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);

            System.Collections.IList events = this.eventsManager.GetEvents(from, to, String.Empty);

            bool containsEvents = events.Count > 0;

            if (containsEvents)
            {
                e.Cell.CssClass = "eventDate";
            }
        }

        /// <summary>
        /// Handles the ObjectCreating event of the eventsDataSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.ObjectDataSourceEventArgs"/> instance containing the event data.</param>
        private void eventsDataSource_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            // Supplies the existing manager so the data source does not create a new instance from
            // its TypeName, and the filter set on eventsManager applies.
            e.ObjectInstance = this.eventsManager;
        }

        /// <summary>
        /// Handles the Deleted event of the dataSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.ObjectDataSourceStatusEventArgs"/> instance containing the event data.</param>
        private void dataSource_Deleted(object sender, ObjectDataSourceStatusEventArgs e)
        {
            // Uses the subject recorded by EventsScheduler_AppointmentDelete. messageMode is not
            // changed here.
            this.messageText = String.Format(Messages.EventDeleted_Success, this.deleteEventTitle);
        }

        /// <summary>
        /// Handles the FormCreating event of the EventsScheduler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.SchedulerFormCreatingEventArgs"/> instance containing the event data.</param>
        private void EventsScheduler_FormCreating(object sender, SchedulerFormCreatingEventArgs e)
        {
            // Insert forms switch to the content add form, pre-filled with the clicked slot's
            // start. Edit forms look up the event by the appointment's Guid and open its content
            // item in the edit form. Both rebuild the child controls, and other form modes are
            // ignored.
            switch (e.Mode)
            {
                case SchedulerFormMode.AdvancedInsert:
                case SchedulerFormMode.Insert:

                    this.Mode = Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.AddSubItem;
                    this.EventsMode = EventsDisplayMode.EventsContent;
                    this.newEventStart = e.Appointment.Start;
                    this.ChildControlsCreated = false;
                    break;

                case SchedulerFormMode.Edit:
                case SchedulerFormMode.AdvancedEdit:
                    IEvent evt = this.eventsManager.GetEvent((Guid)e.Appointment.ID);
                    this.itemId = evt.ContentID;

                    this.Mode = Telerik.Cms.Engine.WebControls.Admin.ControlPanel.Modes.EditSubItem;
                    this.EventsMode = EventsDisplayMode.EventsContent;
                    this.ChildControlsCreated = false;
                    break;
            }
        }

        /// <summary>
        /// Handles the AppointmentUpdate event of the EventsScheduler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.AppointmentUpdateEventArgs"/> instance containing the event data.</param>
        private void EventsScheduler_AppointmentUpdate(object sender, AppointmentUpdateEventArgs e)
        {
            // Drag or resize: copies the new start and end down to whole seconds, so 14:30:15.250
            // is stored as 14:30:15. The values are written to the content item's metadata and
            // saved directly.
            IEvent evt = this.eventsManager.GetEvent((Guid)e.Appointment.ID);
            DateTime start = new DateTime(e.ModifiedAppointment.Start.Year, e.ModifiedAppointment.Start.Month, e.ModifiedAppointment.Start.Day, e.ModifiedAppointment.Start.Hour, e.ModifiedAppointment.Start.Minute, e.ModifiedAppointment.Start.Second);
            DateTime end = new DateTime(e.ModifiedAppointment.End.Year, e.ModifiedAppointment.End.Month, e.ModifiedAppointment.End.Day, e.ModifiedAppointment.End.Hour, e.ModifiedAppointment.End.Minute, e.ModifiedAppointment.End.Second);

            evt.ContentItem.SetMetaData(this.eventsManager.EventStartField, start);
            evt.ContentItem.SetMetaData(this.eventsManager.EventEndField, end);
            this.eventsManager.Content.SaveContent(evt.ContentItem);

            // Cancelling stops the scheduler's own update, which has no update method on the data
            // source. Rebind then shows the saved times.
            e.Cancel = true;
            this.eventsSchedulerContainer.EventsScheduler.Rebind();

            this.messageText = String.Format(Messages.EventRescheduled_Success, evt.EventTitle);
        }

        /// <summary>
        /// Handles the AppointmentDelete event of the EventsScheduler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.SchedulerCancelEventArgs"/> instance containing the event data.</param>
        private void EventsScheduler_AppointmentDelete(object sender, SchedulerCancelEventArgs e)
        {
            // Only records the subject for the success message; DeleteEvent on the data source
            // deletes the appointment.
            this.deleteEventTitle = e.Appointment.Subject;
        }

        /// <summary>
        /// Handles the AppointmentDataBound event of the EventsScheduler control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.SchedulerEventArgs"/> instance containing the event data.</param>
        private void EventsScheduler_AppointmentDataBound(object sender, SchedulerEventArgs e)
        {
            // Each appointment's edit and delete flags come from the permission on its own content
            // item. These override the scheduler-wide flags set in CreateEventsSchedulerView.
            IEvent evt = this.eventsManager.GetEvent((Guid)e.Appointment.ID);
            GlobalPermission permission = this.GetPermission(evt.ContentItem);

            e.Appointment.AllowEdit = permission.CheckDemand(CrudRights.Modify);
            e.Appointment.AllowDelete = permission.CheckDemand(CrudRights.Delete);
        }

        /// <summary>
        /// Handles the ShowGeomappingSettings event of the GeomappingData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void GeomappingData_ShowGeomappingSettings(object sender, EventArgs e)
        {
            // The edit form's values are stashed before the rebuild replaces its controls, then
            // restored when the content view is built again. Mode stays AddSubItem or EditSubItem,
            // so leaving the dialog returns to the same form.
            if (this.EditCnt != null)
            {
                this.SaveContentToTempState();
                this.loadFromTempState = true;
            }

            this.eventsMode = EventsDisplayMode.GeomappingSettingsDialog;

            if (this.CommandPanels.Length > 0)
            {
                this.CommandPanels[0].Refresh();
            }
            this.ChildControlsCreated = false;
        }

        /// <summary>
        /// Handles the Click event of the GeomappingSettingsCancelButton1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void GeomappingSettingsCancelButton1_Click(object sender, EventArgs e)
        {
            // Leaves the settings dialog without saving; Mode is unchanged, so the edit form is
            // rebuilt and the stashed values are restored.
            this.eventsMode = EventsDisplayMode.EventsContent;
            if (this.CommandPanels.Length > 0)
            {
                this.CommandPanels[0].Refresh();
            }
            this.ChildControlsCreated = false;
        }

        #endregion Private methods

        #region Permissions 

        /// <summary>
        /// Gets all available permissions.
        /// </summary>
        protected override GlobalPermissions GetPermissions()
        {
            // Every permission override delegates to eventsManager, so they need
            // CreateChildControls to have created it.
            return this.eventsManager.Permissions;
        }

        /// <summary>
        /// Gets the current item's permission for the current user.
        /// </summary>
        /// <returns>The check demand security object.</returns>
        protected override GlobalPermission GetPermission()
        {
            return this.eventsManager.GetPermission();
        }

        /// <summary>
        /// Gets the permission for the current item and the current user.
        /// </summary>
        /// <param name="requestRights">The request rights.</param>
        /// <returns>The permission.</returns>
        /// <exception cref="PermissionDeniedException">Access denied</exception>
        protected override GlobalPermission GetPermission(int requestRights)
        {
            return this.eventsManager.GetPermission(requestRights);
        }

        /// <summary>
        /// Gets the permission for the specified content owner.
        /// </summary>
        /// <param name="contentOwnerId">The content owner id.</param>
        /// <returns>
        /// The permission.
        /// </returns>
        /// <exception cref="PermissionDeniedException">Access denied</exception>
        protected override GlobalPermission GetPermission(Guid contentOwnerId)
        {
            return this.eventsManager.GetPermission(contentOwnerId);
        }

        /// <summary>
        /// Gets the permission for the specified content owner.
        /// </summary>
        /// <param name="contentOwnerId">The content owner id.</param>
        /// <param name="requestRights">The request rights.</param>
        /// <returns>The permission.</returns>
        /// <exception cref="PermissionDeniedException">Access denied</exception>
        protected override GlobalPermission GetPermission(Guid contentOwnerId, int requestRights)
        {
            return this.eventsManager.GetPermission(contentOwnerId, requestRights);
        }

        /// <summary>
        /// Gets the permission for the current item and specified user.
        /// </summary>
        /// <param name="contentOwner">The content owner.</param>
        /// <returns>The permission.</returns>
        /// <exception cref="PermissionDeniedException">Access denied</exception>
        protected override GlobalPermission GetPermission(IContent contentOwner)
        {
            return this.eventsManager.GetPermission(contentOwner);
        }

        /// <summary>
        /// Gets the permission for the current item and specified user.
        /// </summary>
        /// <param name="contentOwner">The content owner.</param>
        /// <param name="requestRights">The request rights.</param>
        /// <returns>The permission.</returns>
        /// <exception cref="PermissionDeniedException">Access denied</exception>
        protected override GlobalPermission GetPermission(IContent contentOwner, int requestRights)
        {
            return this.eventsManager.GetPermission(contentOwner, requestRights);
        }
        #endregion Permissions

        #region Nested Classes 

        /// <summary>
        /// Empty template type passed to ControlUtils.GetTemplate for the settings view; it adds no
        /// controls itself.
        /// </summary>
        private class DefaultGeomappingSettingsTemplate : ITemplate
        {
            #region ITemplate Members 

            /// <summary>
            /// When implemented by a class, defines the <see cref="T:System.Web.UI.Control"/> object that child controls and templates belong to. These child controls are in turn defined within an inline template.
            /// </summary>
            /// <param name="container">The <see cref="T:System.Web.UI.Control"/> object to populate with child controls and templates.</param>
            public void InstantiateIn(Control container)
            {
            }
            #endregion ITemplate Members
        }

        /// <summary>
        /// Empty template type passed to ControlUtils.GetTemplate for the scheduler view; it adds
        /// no controls itself.
        /// </summary>
        private class DefaultEventsSchedulerTemplate : ITemplate
        {
            #region ITemplate Members 

            /// <summary>
            /// When implemented by a class, defines the <see cref="T:System.Web.UI.Control"/> object that child controls and templates belong to. These child controls are in turn defined within an inline template.
            /// </summary>
            /// <param name="container">The <see cref="T:System.Web.UI.Control"/> object to populate with child controls and templates.</param>
            public void InstantiateIn(Control container)
            {
            }
            #endregion ITemplate Members
        }

        /// <summary>
        /// Represents a GenericContainer in the GeomappingSettingsTemplate.
        /// </summary>
        public class GeomappingSettingsContainer : GenericContainer<ControlPanel>
        {
            #region Fields 

            /// <summary>
            /// Each property finds its control by ID once with FindRequiredControl and caches it. A
            /// control that does not implement the expected interface makes the cast throw.
            /// </summary>
            private ITextControl googleMapsAPIKey;
            private ITextControl googleMapsAPIUrl;
            private ITextControl yahooMapsAPIKey;
            private ITextControl yahooMapsAPIUrl;
            private ITextControl liveSearchMapsAPIUrl;
            private IButtonControl save;
            private MessageControl messageCtrl;
            private PlaceHolder plhDialogCommands;
            private IButtonControl cancelButton1;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// Initializes a new instance of the GeomappingSettingsContainer class.
            /// </summary>
            /// <param name="owner">The control panel instance.</param>
            public GeomappingSettingsContainer(ControlPanel owner)
                : base(owner)
            {
            }
            #endregion Constructors 

            #region Properties 

            /// <summary>
            /// Gets the googleMapsAPIKey.
            /// </summary>
            public ITextControl GoogleMapsAPIKey
            {
                get
                {
                    if (this.googleMapsAPIKey == null)
                    {
                        this.googleMapsAPIKey = (ITextControl)base.FindRequiredControl<Control>("googleMapsAPIKey");
                    }
                    return this.googleMapsAPIKey;
                }
            }

            /// <summary>
            /// Gets the googleMapsAPIUrl.
            /// </summary>
            public ITextControl GoogleMapsAPIUrl
            {
                get
                {
                    if (this.googleMapsAPIUrl == null)
                    {
                        this.googleMapsAPIUrl = (ITextControl)base.FindRequiredControl<Control>("googleMapsAPIUrl");
                    }
                    return this.googleMapsAPIUrl;
                }
            }

            /// <summary>
            /// Gets the yahooMapsAPIKey.
            /// </summary>
            public ITextControl YahooMapsAPIKey
            {
                get
                {
                    if (this.yahooMapsAPIKey == null)
                    {
                        this.yahooMapsAPIKey = (ITextControl)base.FindRequiredControl<Control>("yahooMapsAPIKey");
                    }
                    return this.yahooMapsAPIKey;
                }
            }

            /// <summary>
            /// Gets the yahooMapsAPIUrl.
            /// </summary>
            public ITextControl YahooMapsAPIUrl
            {
                get
                {
                    if (this.yahooMapsAPIUrl == null)
                    {
                        this.yahooMapsAPIUrl = (ITextControl)base.FindRequiredControl<Control>("yahooMapsAPIUrl");
                    }
                    return this.yahooMapsAPIUrl;
                }
            }

            /// <summary>
            /// Gets the liveMapsAPIUrl.
            /// </summary>
            public ITextControl LiveSearchMapsAPIUrl
            {
                get
                {
                    if (this.liveSearchMapsAPIUrl == null)
                    {
                        this.liveSearchMapsAPIUrl = (ITextControl)base.FindRequiredControl<Control>("liveSearchMapsAPIUrl");
                    }
                    return this.liveSearchMapsAPIUrl;
                }
            }

            /// <summary>
            /// Gets the save.
            /// </summary>
            public IButtonControl Save
            {
                get
                {
                    if (this.save == null)
                    {
                        // The template's save control must be a button;
                        // CreateGeomappingSettingsView sets its command name and handler.
                        this.save = (IButtonControl)base.FindRequiredControl<Control>("save");
                    }
                    return this.save;
                }
            }

            /// <summary>
            /// Gets the messageCtrl.
            /// </summary>
            public MessageControl MessageCtrl
            {
                get
                {
                    if (this.messageCtrl == null)
                    {
                        // The settings template's message control has the ID message1, the same ID
                        // used by the scheduler template.
                        this.messageCtrl = (MessageControl)base.FindRequiredControl<Control>("message1");
                    }
                    return this.messageCtrl;
                }
            }

            /// <summary>
            /// Gets the plhDialogCommands.
            /// </summary>
            public PlaceHolder PlhDialogCommands
            {
                get
                {
                    if (this.plhDialogCommands == null)
                    {
                        // Shown only when the settings open as a dialog from the edit form.
                        this.plhDialogCommands = (PlaceHolder)base.FindRequiredControl<Control>("plhDialogCommands");
                    }
                    return this.plhDialogCommands;
                }
            }

            /// <summary>
            /// Gets the cancelButton1.
            /// </summary>
            public IButtonControl CancelButton1
            {
                get
                {
                    if (this.cancelButton1 == null)
                    {
                        this.cancelButton1 = (IButtonControl)base.FindRequiredControl<Control>("cancelButton1");
                    }
                    return this.cancelButton1;
                }
            }
            #endregion Properties 
        }

        /// <summary>
        /// Represents a GenericContainer in the EventsSchedulerTemplate.
        /// </summary>
        public class EventsSchedulerContainer : GenericContainer<ControlPanel>
        {
            #region Fields 

            /// <summary>
            /// Guards LoadOptionalControls so the three optional search controls are looked up once
            /// per container.
            /// </summary>
            private bool optionalLoaded;
            private RadCalendar eventsSchedulerDateSelector;
            private RadScheduler eventsScheduler;
            private MessageControl messageCtrl;
            private RadTabStrip eventsTabStrip;
            private IButtonControl createNewButton;
            private IButtonControl searchButton;
            private ListControl searchField;
            private IEditableTextControl searchWords;
            private ITextControl title;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// Initializes a new instance of the EventsSchedulerContainer class.
            /// </summary>
            /// <param name="owner">The control panel instance.</param>
            public EventsSchedulerContainer(ControlPanel owner)
                : base(owner)
            {
            }
            #endregion Constructors 

            #region Properties (10) 

            /// <summary>
            /// Gets the eventsSchedulerDateSelector.
            /// </summary>
            public RadCalendar EventsSchedulerDateSelector
            {
                get
                {
                    if (this.eventsSchedulerDateSelector == null)
                    {
                        // The required scheduler controls are resolved lazily by ID and cached, in
                        // the same way as the settings container.
                        this.eventsSchedulerDateSelector = (RadCalendar)base.FindRequiredControl<Control>("eventsSchedulerDateSelector");
                    }
                    return this.eventsSchedulerDateSelector;
                }
            }

            /// <summary>
            /// Gets the eventsScheduler.
            /// </summary>
            public RadScheduler EventsScheduler
            {
                get
                {
                    if (this.eventsScheduler == null)
                    {
                        this.eventsScheduler = (RadScheduler)base.FindRequiredControl<Control>("eventsScheduler");
                    }
                    return this.eventsScheduler;
                }
            }

            /// <summary>
            /// Gets the messageCtrl.
            /// </summary>
            public MessageControl MessageCtrl
            {
                get
                {
                    if (this.messageCtrl == null)
                    {
                        this.messageCtrl = (MessageControl)base.FindRequiredControl<Control>("message1");
                    }
                    return this.messageCtrl;
                }
            }

            /// <summary>
            /// Gets the eventsTabStrip.
            /// </summary>
            public RadTabStrip EventsTabStrip
            {
                get
                {
                    if (this.eventsTabStrip == null)
                    {
                        this.eventsTabStrip = (RadTabStrip)base.FindRequiredControl<Control>("eventsTabStrip");
                    }
                    return this.eventsTabStrip;
                }
            }

            /// <summary>
            /// Gets the createNewButton.
            /// </summary>
            public IButtonControl CreateNewButton
            {
                get
                {
                    if (this.createNewButton == null)
                    {
                        this.createNewButton = (IButtonControl)base.FindRequiredControl<Control>("createNewButton");
                    }
                    return this.createNewButton;
                }
            }

            /// <summary>
            /// Gets the searchField.
            /// </summary>
            public ListControl SearchField
            {
                get
                {
                    // The search controls are optional: after one lookup, any missing one stays
                    // null.
                    this.LoadOptionalControls();
                    return this.searchField;
                }
            }

            /// <summary>
            /// Gets the searchWords.
            /// </summary>
            public IEditableTextControl SearchWords
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.searchWords;
                }
            }

            /// <summary>
            /// Gets the searchButton.
            /// </summary>
            public IButtonControl SearchButton
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.searchButton;
                }
            }

            /// <summary>
            /// Gets the title.
            /// </summary>
            public ITextControl Title
            {
                get
                {
                    if (this.title == null)
                    {
                        this.title = (ITextControl)base.FindRequiredControl<Control>("title");
                    }
                    return this.title;
                }
            }

            /// <summary>
            /// Indicates if <see cref="EventsSchedulerContainer"/> contains all required controls.
            /// </summary>
            public bool CanSearch
            {
                get
                {
                    this.LoadOptionalControls();
                    // True only when all three search controls were found.
                    // CreateEventsSchedulerView wires search only in that case.
                    return (this.searchField != null && this.SearchWords != null && this.searchButton != null);
                }
            }
            #endregion Properties 

            #region Methods (1) 

            /// <summary>
            /// Looks up the three optional controls once. Casting a missing control gives null, and
            /// controls added to the container after the first call are not found.
            /// </summary>
            private void LoadOptionalControls()
            {
                if (!this.optionalLoaded)
                {
                    this.searchField = base.FindOptionalControl<ListControl>("searchField");
                    this.searchWords = (IEditableTextControl)base.FindOptionalControl<Control>("searchWords");
                    this.searchButton = (IButtonControl)base.FindOptionalControl<Control>("searchButton");
                    this.optionalLoaded = true;
                }
            }
            #endregion Methods 
        }

        /// <summary>
        /// Serializable because it travels boxed in control state. Content holds the editor text
        /// and MetaData holds meta values by key. LoadContentFromTempState only runs after
        /// SaveContentToTempState has filled MetaData.
        /// </summary>
        [Serializable]
        private struct EventTempState
        {
            #region Fields (2) 

            public string Content;
            public Dictionary<string, object> MetaData;
            #endregion Fields
        }
        #endregion Nested Classes 
    }
}
