/*
 * Shows published events read-only in a RadScheduler taken from the layout template, and links
 * each appointment to that event's detail page. InitializeControls builds an ObjectDataSource
 * whose GetEvents call runs on the control's own EventsManager, which ObjectCreating hands over.
 * The from and to range is rewritten on every Selecting. The provider name and date range live in
 * control state, which OnInit registers, so they survive postbacks. Each query-string key property
 * returns a view-state override if one is set and otherwise the manager's default key. A toolbox
 * item class supplies the designer name and description.
 */
using System;
using System.Configuration.Provider;
using System.Security.Permissions;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
 

using Telerik.Cms.Engine;
 
using Telerik.Cms.Web.UI;
using Telerik.Events;
using Telerik.Events.Resources;
using Telerik.Cms.Wrapper;
using Telerik.Web.UI;
using Telerik.Web;

namespace Telerik.Events.WebControls
{
    [ToolboxData("<{0}:EventsScheduleView runat=\"server\"></{0}:EventsScheduleView>")]
    public class EventsScheduleView : SimpleControl
    {
        /// <summary>
        /// Returned by LayoutTemplateName and named in the template attribute on
        /// LayoutTemplatePath.
        /// </summary>
        public const string EventsLayoutTemplateName = "Telerik.Events.Resources.ControlTemplates.Frontend.EventsScheduleView.ascx";

        /// <summary>
        /// Stays null until the ProviderName getter or OnInit fills in the default provider; it is
        /// round-tripped through control state.
        /// </summary>
        private string providerName;
        /// <summary>
        /// Built in OnInit for providerName; it serves as the data source object, the lookup in
        /// AppointmentCreated and the source of provider URL settings in GetItemUrl.
        /// </summary>
        private EventsManager eventsManager;
        /// <summary>
        /// from and to start at the widest DateTime range, and both go to GetEvents. Within this
        /// class only LoadControlState changes them.
        /// </summary>
        private DateTime from = DateTime.MinValue;
        private DateTime to = DateTime.MaxValue;
        [Obsolete("This field is obsolete. Please us base.Container property instead.")]
        private EventsScheduleViewContainer container;

        [Category("Data")]
        public string ProviderName
        {
            get
            {
                // Null and empty both fall back to the default provider, so assigning an empty
                // string restores the default.
                if (String.IsNullOrEmpty(providerName))
                    providerName = EventsManager.DefaultContentProvider;

                return providerName;
            }
            set
            {
                providerName = value;
            }
        }

        [Category("Appearance"), Themeable(false), DefaultValue("")]
        [WebSysTemplate(EventsScheduleView.EventsLayoutTemplateName, "EventsScheduleView_Template_Desc", "/Events/", true, "2009-01-21")]
        public override string LayoutTemplatePath
        {
            get
            {
                return base.LayoutTemplatePath;
            }
            set
            {
                base.LayoutTemplatePath = value;
            }
        }

        public override string LayoutTemplateName
        {
            get
            {
                return EventsLayoutTemplateName;
            }
        }

        [Description("Events Schedule View template")]
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(typeof(ITemplate), "")]
        [TemplateContainer(typeof(EventsScheduleView))]
        public override ITemplate LayoutTemplate
        {
            get
            {
                return base.LayoutTemplate;
            }
            set
            {
                base.LayoutTemplate = value;
            }
        }

        /// <summary>
        /// Supplies the provider name as the extra template key the base class asks for.
        /// </summary>
        protected override String AdditionalTemplateKey
        {
            get
            {
                return ProviderName;
            }
        }

        #region Control Properties

        [WebEditor("Telerik.Cms.Web.UI.UrlEditorWrapper, Telerik.Cms")]
        [Category("Behavior")]
        public virtual String SingleEventUrl
        {
            get
            {
                // An unset value yields an empty string, which makes GetItemUrl build links on the
                // current page's path.
                object urlObject = this.ViewState["SingleEventUrl"];

                if (urlObject != null)
                    return (String)urlObject;

                return String.Empty;
            }
            set
            {
                this.ViewState["SingleEventUrl"] = value;
            }
        }

        public RadScheduler Scheduler
        {
            get
            {
                return EventsSchedule;
            }
        }

        ///<inheritdoc/>
        public override Unit Height
        {
            // Height and Width are not stored on this control; they read and write the scheduler,
            // so using them resolves the container and its template.
            get
            {
                return EventsSchedule.Height;
            }
            set
            {
                EventsSchedule.Height = value;
            }
        }

        ///<inheritdoc/>
        public override Unit Width
        {
            get
            {
                return EventsSchedule.Width;
            }
            set
            {
                EventsSchedule.Width = value;
            }
        }

        #endregion

        #region Controls

        protected virtual RadScheduler EventsSchedule
        {
            // The second argument marks the scheduler as required, unlike CssFileLink1, which may
            // be absent and is null-checked in InitializeControls.
            get { return Container.GetControl<RadScheduler>("eventsSchedule", true); }
        }

        protected virtual CssFileLink CssFileLink1
        {
            get { return Container.GetControl<CssFileLink>("CssFileLink1", false); }
        }
        #endregion
        #region Querystring

        [Category("QueryString Keys")]
        [DefaultValue((string)null)]
        public string TagItemKey
        {
            get
            {
                // Only null counts as "not set", so an empty string stays as the key. Setting null
                // brings back the default, which is read from a new EventsManager on every get.
                // The other key properties below follow the same pattern.
                string overriddenKey = (string)this.ViewState["TagKey"];
                if (overriddenKey != null)
                {
                    return overriddenKey;
                }
                return new EventsManager(ProviderName).EventTagKey;
            }
            set
            {
                this.ViewState["TagKey"] = value;
            }
        }

        [DefaultValue((string)null)]
        [Category("QueryString Keys")]
        public string CategoryKey
        {
            get
            {
                string overriddenKey = (string)this.ViewState["CategoryKey"];
                if (overriddenKey != null)
                {
                    return overriddenKey;
                }
                return new EventsManager(ProviderName).EventCategoryKey;
            }
            set
            {
                this.ViewState["CategoryKey"] = value;
            }
        }

        [Category("QueryString Keys")]
        public string ContentItemKey
        {
            get
            {
                string overriddenKey = (string)this.ViewState["ContentItemKey"];
                if (overriddenKey != null)
                {
                    return overriddenKey;
                }
                return new EventsManager(ProviderName).EventItemKey;
            }
            set
            {
                this.ViewState["ContentItemKey"] = value;
            }
        }

        [Category("QueryString Keys")]
        public string ContentProviderKey
        {
            get
            {
                string overriddenKey = (string)this.ViewState["ContentProviderKey"];
                if (overriddenKey != null)
                {
                    return overriddenKey;
                }
                return new EventsManager(ProviderName).EventProviderKey;
            }
            set
            {
                this.ViewState["ContentProviderKey"] = value;
            }
        }

        [Category("QueryString Keys")]
        [DefaultValue((string)null)]
        public string PageKey
        {
            get
            {
                string overriddenKey = (string)this.ViewState["PageKey"];
                if (overriddenKey != null)
                {
                    return overriddenKey;
                }
                return new EventsManager(ProviderName).EventPageKey;
            }
            set
            {
                this.ViewState["PageKey"] = value;
            }
        }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Without this registration ASP.NET would not call SaveControlState and
            // LoadControlState, and the provider and date range would be lost on postback.
            if (Page != null)
                Page.RegisterRequiresControlState(this);

            // Applies the same default as the ProviderName getter, so the manager is never built
            // for an empty name.
            if (String.IsNullOrEmpty(providerName))
                providerName = EventsManager.DefaultContentProvider;

            if (!String.IsNullOrEmpty(providerName))
                if (eventsManager == null || eventsManager.Provider.Name != providerName)
                    eventsManager = new EventsManager(providerName);
        }

        protected override System.Web.UI.HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        #region Container

        /// <summary>
        /// Finds the template's "eventsSchedule" control once on first access and caches it in the
        /// field.
        /// </summary>
        [Obsolete("This class is obsolete. Please use control properties to access child controls.")]
        private class EventsScheduleViewContainer : GenericContainer<EventsScheduleView>
        {
            private RadScheduler eventsSchedule;

            public EventsScheduleViewContainer(EventsScheduleView owner)
                : base(owner)
            { }

            public RadScheduler EventsSchedule
            {
                get
                {
                    if (eventsSchedule == null)
                    {
                        eventsSchedule = (RadScheduler)FindRequiredControl<Control>("eventsSchedule");
                    }

                    return eventsSchedule;
                }
            }
        }
        #endregion

        #region Additional Methods

        /// <summary>
        /// The array layout of index 0 provider, 1 from and 2 to must match SaveControlState. With
        /// null state the fields keep their defaults.
        /// </summary>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                object[] state = (object[])savedState;
                this.providerName = (String)state[0];
                this.from = (DateTime)state[1];
                this.to = (DateTime)state[2];
            }
        }

        protected override object SaveControlState()
        {
            object[] state = new object[3];
            state[0] = this.providerName;
            state[1] = this.from;
            state[2] = this.to;

            return state;

        }

        #endregion

        #region INamingContainer Members

        protected override void CreateChildControls()
        {
            // Child controls are wired into the container before the container joins this
            // control's tree.
            InitializeControls(Container);
            this.Controls.Add(Container);
        }

        [Obsolete("This class is obsolete. Please do not use it anymore.")]
        private class DefaultTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            { }
        }

        protected override void InitializeControls(Control controlContainer)
        {
            // At design time, or with no Page, a placeholder label replaces the scheduler and no
            // data source is built.
            if (this.Page == null || this.DesignMode)
            {
                Label label = new Label();
                label.Text = Messages.NoDesignMode;
                this.EventsSchedule.Visible = false;
                this.Controls.Add(label);
                return;
            }

            if (this.CssFileLink1 != null)
            {
                // The CSS link is optional in the template, so it is only configured when present.
                this.CssFileLink1.AssemblyInfo = AssemblyInfo;
            }

            ObjectDataSource dataSource = new ObjectDataSource();
            dataSource.ID = "EventsDataSource";
            dataSource.TypeName = "Telerik.Events.EventsManager";
            dataSource.SelectMethod = "GetEvents";
            // Dates are passed as strings and parsed back via TypeCode.DateTime.
            // dataSource_Selecting overwrites both before each query.
            dataSource.SelectParameters.Add("from", TypeCode.DateTime, from.ToString());
            dataSource.SelectParameters.Add("to", TypeCode.DateTime, to.ToString());
            dataSource.SelectParameters.Add("sortExpression", String.Empty);
            // Restricts the schedule to published events.
            dataSource.SelectParameters.Add("status", ContentStatus.Published.ToString());
            // ObjectCreating makes GetEvents run on the manager bound to ProviderName rather than
            // a new instance created from TypeName.
            dataSource.ObjectCreating += new ObjectDataSourceObjectEventHandler(dataSource_ObjectCreating);
            dataSource.Selecting += new ObjectDataSourceSelectingEventHandler(dataSource_Selecting);

            this.Controls.Add(dataSource);

            this.EventsSchedule.DataSourceID = dataSource.ID;
            // The appointment ID comes from the event's ID field, and
            // EventsSchedule_AppointmentCreated turns it back into a Guid to reload the event.
            this.EventsSchedule.DataKeyField = "ID";
            this.EventsSchedule.DataSubjectField = "EventTitle";
            this.EventsSchedule.DataStartField = "Start";
            this.EventsSchedule.DataEndField = "End";
            // Inserting, editing and deleting are all turned off, so the scheduler only displays
            // events.
            this.EventsSchedule.AllowDelete = false;
            this.EventsSchedule.AllowInsert = false;
            this.EventsSchedule.AllowEdit = false;
            this.EventsSchedule.AppointmentCreated += new AppointmentCreatedEventHandler(EventsSchedule_AppointmentCreated);
        }

        /// <summary>
        /// Builds the detail link for an event, starting from singleItemUrl or, failing that, the
        /// current page. Items without their own Url get provider and item query parameters; items
        /// with a Url get a rewritten path. A ReturnURL is added only when singleItemUrl is set or
        /// the current URL is unknown. The result finally passes through the language URL service
        /// if one exists.
        /// </summary>
        protected virtual string GetItemUrl(IContent contentItem, string singleItemUrl)
        {
            string querySeparator = string.Empty;
            string returnUrl = string.Empty;
            string path = singleItemUrl;

            // This branch runs when no target page was configured and the current URL is known;
            // the link then stays on the current page with no ReturnURL. Otherwise an existing
            // ReturnURL in the request is forwarded, or else the current raw URL is encoded as the
            // ReturnURL.
            if (string.IsNullOrEmpty(path) && CmsContext.CurrentUrl != null)
                path = CmsContext.CurrentUrl.Path;
            else
            {
                querySeparator = "&";
                returnUrl = string.IsNullOrEmpty(this.Context.Request.QueryString["ReturnURL"]) ?
                    "ReturnURL=" + Context.Server.UrlEncode(Context.Request.RawUrl) :
                    "ReturnURL=" + Context.Server.UrlEncode(Context.Request.QueryString["ReturnURL"]);
            }

            if (String.IsNullOrEmpty(contentItem.Url))
            {
                // Any query string is dropped first. For example, "/events.aspx?x=1" becomes
                // "/events.aspx?CntProv=P&CntItem=G", plus "&ReturnURL=..." when a ReturnURL
                // applies.
                if (path != null)
                {
                    int i = path.IndexOf('?');
                    if (i != -1)
                        path = path.Substring(0, i);
                }

                path = path + "?" + "CntProv" + "=" + contentItem.ProviderName + "&" + "CntItem" + "=" + contentItem.ID + querySeparator + returnUrl;
            }
            else
            {
                // The item URL gets the provider's content extension appended, for example
                // "/my-event" becomes "/my-event.aspx".
                string itemUrl = contentItem.Url + this.eventsManager.Content.Provider.ContentExtension;

                // When the provider formats part of the URL into the query string, that query
                // follows "?", so a ReturnURL must be joined with "&".
                if (this.eventsManager.Content.Provider.UrlFormatQueryStringIndex != -1)
                {
                    itemUrl += "?" +
                        ContentUrlRewriterService.FormatURL(contentItem, this.eventsManager.Content.Provider, ContentUrlRewriterService.FormatOptions.Short);
                }
                else
                {
                    // With no query yet, the ReturnURL has to open the query string itself.
                    if (querySeparator.Length > 0)
                        querySeparator = "?";
                }

                // A relative item URL is placed under the page path minus its extension. For
                // example, page "/events/calendar.aspx" with item "/my-event.aspx" gives
                // "/events/calendar/my-event.aspx". Paths starting with "~" are used as they are.
                if (!itemUrl.StartsWith("~"))
                {
                    if (path != null)
                    {
                        int i = path.LastIndexOf('.');
                        if (i != -1)
                            path = path.Substring(0, i);
                        else
                        {
                            // With no dot in the path, only the query string is cut off before
                            // prefixing.
                            i = path.IndexOf('?');
                            if (i != -1)
                                path = path.Substring(0, i);
                        }
                    }

                    itemUrl = VirtualPathUtility.RemoveTrailingSlash(path) + itemUrl;
                }

                path = itemUrl + querySeparator + returnUrl;
            }

            // Without a language service the path is returned unchanged.
            IUrlService service = UrlServices.GetLanguageService();
            if (service != null)
                return service.ResolveLanguageUrl(path);

            return path;
        }

        /// <summary>
        /// Reapplies from and to at select time, so the query sees the current values, including
        /// any restored by LoadControlState, instead of those captured when the data source was
        /// built.
        /// </summary>
        private void dataSource_Selecting(object sender, EventArgs e)
        {
            ((ObjectDataSourceView)sender).SelectParameters["from"] = new Parameter("from", TypeCode.DateTime, from.ToString());
            ((ObjectDataSourceView)sender).SelectParameters["to"] = new Parameter("to", TypeCode.DateTime, to.ToString());
        }

        /// <summary>
        /// Hands over the existing manager instead of letting ObjectDataSource create an
        /// EventsManager itself.
        /// </summary>
        private void dataSource_ObjectCreating(object sender, System.Web.UI.WebControls.ObjectDataSourceEventArgs e)
        {
            e.ObjectInstance = eventsManager;
        }

        private void EventsSchedule_AppointmentCreated(object sender, AppointmentCreatedEventArgs e)
        {
            // The appointment ID is converted to a Guid through its string form, and each
            // appointment costs one GetEvent call.
            IEvent eventItem = eventsManager.GetEvent(new Guid(e.Appointment.ID.ToString()));
            HyperLink link = (HyperLink)e.Container.FindControl("eventDetailsLink");

            // The appointment template may lack "eventDetailsLink"; in that case the appointment
            // is left as it is.
            if (link != null)
            {
                link.Text = e.Appointment.Subject;
                link.NavigateUrl = this.GetItemUrl(eventItem.ContentItem, SingleEventUrl);
            }
        }

        #endregion
    }

    /// <summary>
    /// Supplies the Visual Studio toolbox entry for EventsScheduleView, with its display name and
    /// description taken from the resource messages.
    /// </summary>
    public class EventsScheduleViewToolboxItem : Telerik.Web.ToolboxItem
    {
        public EventsScheduleViewToolboxItem()
            : base(typeof(EventsScheduleView))
        {
            this.DisplayName = Messages.EventsScheduleView_DisplayName;
            this.Description = Messages.EventsScheduleView_Description;
        }
    }

}
