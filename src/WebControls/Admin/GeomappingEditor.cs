using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Configuration.Provider;
using System.Security.Principal;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Hosting;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.Design.WebControls;

using Telerik.Web;
using Telerik.Web.UI;
using Telerik.Cms.Engine;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.Design;
using Telerik.Controls;
using Telerik.Design;
using Telerik.Personalization;
using Telerik.Security;
using Telerik.Security.WebControls;
using Telerik.Security.WebControls.Admin;
using Telerik.Services;
using Telerik.Services.Web;

using Telerik.Rss.WebControls;
using Telerik.Events.Resources;
using Telerik.Events.Configuration;

// Suppress message: 'Telerik.Cms.Web.UI.GenericContainer<Telerik.Events.WebControls.Admin.GeomappingEditor>.InnerControls()' is obsolete: 'This property is obsolete. Please use control's properties for accessing child controls.'
#pragma warning disable 0618
namespace Telerik.Events.WebControls.Admin
{
	#pragma warning disable 1591
	/// <summary>
	/// A control for choosing a map service and editing the geographic position of an event
	/// </summary>
	public class GeomappingEditor : SimpleControl, ITextControl
	{
        #region Template properties

        /// <summary>
        /// The default layout template (GeomappingEditor.ascx).
        /// </summary>
        public const string GeomappingLayoutTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.GeomappingEditor.ascx";

        #endregion

        #region Properties

        private EventsManager manager;

        private string providerName;

        /// <summary>
        /// Kept only to satisfy the obsolete API. The live children are reached through
        /// base.Container.
        /// </summary>
        [Obsolete("This field is obsolete. Please us base.Container property instead.")]
        private GeomappingEditorContainer container;
        
        #endregion

        #region Obsolete

        /// <summary>This class is obsolete. Please do not use it anymore.</summary>
        [Obsolete("This class is obsolete. Please do not use it anymore.")]
        private class DefaultTemplate : ITemplate
        {
            public void InstantiateIn(Control container) { }
        }

        /// <summary>This class is obsolete. Please use control's properties for accessing child controls.</summary>
        [Obsolete("This class is obsolete. Please use control's properties for accessing child controls.")]
        public class GeomappingEditorContainer : GenericContainer<GeomappingEditor>
        {
            #region Fields

            private RadioButton rdbNoMapService;
            private RadioButton rdbGoogleMaps;
            private RadioButton rdbYahooMaps;
            private RadioButton rdbLiveSearchMaps;
            private HiddenField hdnChosenMapService;
            private WebControl pnlGeomapping;
            private WebControl pnlGeomappingServiceDisabled;
            private IButtonControl geomappingSettingsButton;
            private ITextControl geoLatitude;
            private ITextControl geoLongitude;
            private IButtonControl lnkAcquireGeoPosition;
            private IButtonControl lnkPreviewMap;
            private IButtonControl lnkClosePreview;
            private WebControl pnlMapPreview;

            #endregion

            #region Constructors

            /// <summary>Constructs new GeomappingEditorContainer.</summary>
            /// <param name="owner">The owner GeomappingEditor control.</param>
            public GeomappingEditorContainer(GeomappingEditor owner) : base(owner) { }

            #endregion

            #region Properties

            /// <summary>Gets child control by id.</summary>
            ///
            public RadioButton RdbNoMapService
            {
                get
                {
                    if (rdbNoMapService == null)
                    {
                        rdbNoMapService = (RadioButton)FindRequiredControl<Control>("rdbNoMapService");
                    }

                    return rdbNoMapService;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public RadioButton RdbGoogleMaps
            {
                get
                {
                    if (rdbGoogleMaps == null)
                    {
                        rdbGoogleMaps = (RadioButton)FindRequiredControl<Control>("rdbGoogleMaps");
                    }

                    return rdbGoogleMaps;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public RadioButton RdbYahooMaps
            {
                get
                {
                    if (rdbYahooMaps == null)
                    {
                        rdbYahooMaps = (RadioButton)FindRequiredControl<Control>("rdbYahooMaps");
                    }

                    return rdbYahooMaps;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public RadioButton RdbLiveSearchMaps
            {
                get
                {
                    if (rdbLiveSearchMaps == null)
                    {
                        rdbLiveSearchMaps = (RadioButton)FindRequiredControl<Control>("rdbLiveSearchMaps");
                    }

                    return rdbLiveSearchMaps;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public HiddenField HdnChosenMapService
            {
                get
                {
                    if (hdnChosenMapService == null)
                    {
                        hdnChosenMapService = (HiddenField)FindRequiredControl<Control>("hdnChosenMapService");
                    }

                    return hdnChosenMapService;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public ITextControl GeoLatitude
            {
                get
                {
                    if (geoLatitude == null)
                    {
                        geoLatitude = (ITextControl)FindRequiredControl<Control>("geoLatitude");
                    }

                    return geoLatitude;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public ITextControl GeoLongitude
            {
                get
                {
                    if (geoLongitude == null)
                    {
                        geoLongitude = (ITextControl)FindRequiredControl<Control>("geoLongitude");
                    }

                    return geoLongitude;
                }
            }

            
            /// <summary>Gets child control by id.</summary>
            ///
            public WebControl PnlGeomapping
            {
                get
                {
                    if (pnlGeomapping == null)
                    {
                        pnlGeomapping = (WebControl)FindRequiredControl<Control>("pnlGeomapping");
                    }

                    return pnlGeomapping;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public WebControl PnlGeomappingServiceDisabled
            {
                get
                {
                    if (pnlGeomappingServiceDisabled == null)
                    {
                        pnlGeomappingServiceDisabled = (WebControl)FindRequiredControl<Control>("pnlGeomappingServiceDisabled");
                    }

                    return pnlGeomappingServiceDisabled;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public IButtonControl GeomappingSettingsButton
            {
                get
                {
                    if (geomappingSettingsButton == null)
                    {
                        geomappingSettingsButton = (IButtonControl)FindRequiredControl<Control>("geomappingSettingsButton");
                    }

                    return geomappingSettingsButton;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public IButtonControl LnkAcquireGeoPosition
            {
                get
                {
                    if (lnkAcquireGeoPosition == null)
                    {
                        lnkAcquireGeoPosition = (IButtonControl)FindRequiredControl<Control>("lnkAcquireGeoPosition");
                    }

                    return lnkAcquireGeoPosition;
                }
            }


            /// <summary>Gets child control by id.</summary>
            ///
            public WebControl PnlMapPreview
            {
                get
                {
                    if (pnlMapPreview == null)
                    {
                        pnlMapPreview = (WebControl)FindRequiredControl<Control>("pnlMapPreview");
                    }

                    return pnlMapPreview;
                }
            }

            #endregion
        }

        #endregion


        /// <summary>
        /// Implements <see cref="System.Web.UI.ITextControl"/> to provide text property
        /// </summary>
        public string Text
        {
            get
            {
                // Reading Text rebuilds the data from the child controls whenever the container
                // exists. A value assigned through the setter is replaced on the next read, and
                // the setter's value is only returned unchanged while there is no container.
                CreateGeomappingData();
                return geomappingData;
            }
            set
            {
                geomappingData = value;
            }
        }

        /// <summary>
        /// Gets/Sets the event provider name associated with the control.
        /// </summary>
        public string ProviderName
        {
            get { return providerName; }
            set { providerName = value; }
        }

        #region Template Properties

        /// <summary>
        /// Gets or sets the html template file path.
        /// </summary>
        /// <remarks>
        /// The (<see cref="LayoutTemplatePath"/>) wins against the (<see cref="LayoutTemplateName"/>).
        /// </remarks>
        [WebSysTemplate(GeomappingLayoutTemplateName, "GeomappingEditor_Template_Desc", "/Events/", true, "2009-01-29")]
        public virtual new string LayoutTemplatePath
        {
            get { return base.LayoutTemplatePath; }
            set { base.LayoutTemplatePath = value; }
        }

        /// <summary>
        /// Gets the name of the default control template.
        /// </summary>
        /// <value>This is the name of the template resource file for this control.</value>
        public override string LayoutTemplateName
        {
            get { return GeomappingLayoutTemplateName; }
        }

        /// <summary>
        /// Overrides SimpleControl.AdditionalTemplateKey to provide additional differentiation of files in
        /// the template cache.
        /// </summary>
        protected override string AdditionalTemplateKey
        {
            // The provider name is part of the template cache key, so templates are cached
            // separately for each provider.
            get { return this.ProviderName; }
        }

        #endregion

        #region Content Properties

        private ITextControl street;

        /// <summary>
        /// Gets or sets the street textbox.
        /// </summary>
        public ITextControl Street
        {
            get { return street; }
            set { street = value; }
        }

        private ITextControl city;

        /// <summary>
        /// Gets or sets the city textbox.
        /// </summary>
        public ITextControl City
        {
            get { return city; }
            set { city = value; }
        }

        private ListControl country;

        /// <summary>
        /// Gets or sets the country dropdown.
        /// </summary>
        public ListControl Country
        {
            get { return country; }
            set { country = value; }
        }

        private ListControl state;

        /// <summary>
        /// Gets or sets the state dropdown.
        /// </summary>
        public ListControl State
        {
            get { return state; }
            set { state = value; }
        }

        private bool googleMapsEnabled;

        /// <summary>
        /// Gets whether googleMaps is enabled or not.
        /// </summary>
        public bool GoogleMapsEnabled
        {
            get
            {
                // A service counts as enabled only when both its key and its URL are non-empty
                // after the configuration fallback. If either one is missing, its script is not
                // included and the radio button passes false to SelectService.
                return GoogleMapsAPIKey.Length > 0 && GoogleMapsAPIUrl.Length > 0;
            }
        }

        private string googleMapsAPIKey;

        /// <summary>
        /// Gets or sets the googleMaps API Key.
        /// </summary>
        public string GoogleMapsAPIKey
        {
            get
            {
                // An empty or null value falls back to the configured value and keeps it, so
                // setting this property to "" does not switch the key off.
                if (string.IsNullOrEmpty(googleMapsAPIKey))
                {
                    googleMapsAPIKey = ConfigHelper.Handler.GoogleMapsAPIKey;
                }

                return googleMapsAPIKey;
            }
            set { googleMapsAPIKey = value; }
        }

        private string googleMapsAPIUrl;

        /// <summary>
        /// Gets or sets the googleMaps API URL.
        /// </summary>
        public string GoogleMapsAPIUrl
        {
            get
            {
                if (string.IsNullOrEmpty(googleMapsAPIUrl))
                {
                    googleMapsAPIUrl = ConfigHelper.Handler.GoogleMapsAPIUrl;
                }

                return googleMapsAPIUrl;
            }
            set { googleMapsAPIUrl = value; }
        }

        private bool yahooMapsEnabled;

        /// <summary>
        /// Gets whether yahooMaps is enabled or not.
        /// </summary>
        public bool YahooMapsEnabled
        {
            get
            {
                return YahooMapsAPIKey.Length > 0 && YahooMapsAPIUrl.Length > 0;
            }
        }

        private string yahooMapsAPIKey;

        /// <summary>
        /// Gets or sets the yahooMaps API Key.
        /// </summary>
        public string YahooMapsAPIKey
        {
            get
            {
                if (string.IsNullOrEmpty(yahooMapsAPIKey))
                {
                    yahooMapsAPIKey = ConfigHelper.Handler.YahooMapsAPIKey;
                }

                return yahooMapsAPIKey;
            }
            set { yahooMapsAPIKey = value; }
        }

        private string yahooMapsAPIUrl;

        /// <summary>
        /// Gets or sets the yahooMaps API URL.
        /// </summary>
        public string YahooMapsAPIUrl
        {
            get
            {
                if (string.IsNullOrEmpty(yahooMapsAPIUrl))
                {
                    yahooMapsAPIUrl = ConfigHelper.Handler.YahooMapsAPIUrl;
                }

                return yahooMapsAPIUrl;
            }
            set { yahooMapsAPIUrl = value; }
        }

        private bool liveMapsEnabled;

        /// <summary>
        /// Gets whether liveMaps is enabled or not.
        /// </summary>
        public bool LiveMapsEnabled
        {
            get
            {
                // Unlike the other two services, this one is enabled by its URL alone.
                return LiveMapsAPIUrl.Length > 0;
            }
        }


        private string liveMapsAPIUrl;

        /// <summary>
        /// Gets or sets the liveMaps API URL.
        /// </summary>
        public string LiveMapsAPIUrl
        {
            get
            {
                if (string.IsNullOrEmpty(liveMapsAPIUrl))
                {
                    liveMapsAPIUrl = ConfigHelper.Handler.LiveSearchMapsAPIUrl;
                }

                return liveMapsAPIUrl;
            }
            set { liveMapsAPIUrl = value; }
        }

        #region Child control accessors

        /// <summary>
        /// Gets the RdbNoMapService control.
        /// </summary>
        public RadioButton RdbNoMapService
        {
            get { return this.Container.GetControl<RadioButton>("rdbNoMapService", true); }
        }

        /// <summary>
        /// Gets the RdbGoogleMaps control.
        /// </summary>
        public RadioButton RdbGoogleMaps
        {
            get { return this.Container.GetControl<RadioButton>("rdbGoogleMaps", true); }
        }

        /// <summary>
        /// Gets the RdbYahooMaps control.
        /// </summary>
        public RadioButton RdbYahooMaps
        {
            get { return this.Container.GetControl<RadioButton>("rdbYahooMaps", true); }
        }

        /// <summary>
        /// Gets the RdbLiveSearchMaps control.
        /// </summary>
        public RadioButton RdbLiveSearchMaps
        {
            get { return this.Container.GetControl<RadioButton>("rdbLiveSearchMaps", true); }
        }

        /// <summary>
        /// Gets the HdnChosenMapService control.
        /// </summary>
        public HiddenField HdnChosenMapService
        {
            get { return this.Container.GetControl<HiddenField>("hdnChosenMapService", true); }
        }

        /// <summary>
        /// Gets the GeoLatitude control.
        /// </summary>
        public ITextControl GeoLatitude
        {
            get { return this.Container.GetControl<ITextControl>("geoLatitude", true); }
        }

        /// <summary>
        /// Gets the GeoLongitude control.
        /// </summary>
        public ITextControl GeoLongitude
        {
            get { return this.Container.GetControl<ITextControl>("geoLongitude", true); }
        }

        /// <summary>
        /// Gets the PnlGeomapping control.
        /// </summary>
        public WebControl PnlGeomapping
        {
            get { return this.Container.GetControl<WebControl>("pnlGeomapping", true); }
        }

        /// <summary>
        /// Gets the PnlGeomappingServiceDisabled control.
        /// </summary>
        public WebControl PnlGeomappingServiceDisabled
        {
            get { return this.Container.GetControl<WebControl>("pnlGeomappingServiceDisabled", true); }
        }

        /// <summary>
        /// Gets the GeomappingSettingsButton control.
        /// </summary>
        public IButtonControl GeomappingSettingsButton
        {
            get { return this.Container.GetControl<IButtonControl>("geomappingSettingsButton", true); }
        }

        /// <summary>
        /// Gets the LnkAcquireGeoPosition control.
        /// </summary>
        public IButtonControl LnkAcquireGeoPosition
        {
            get { return this.Container.GetControl<IButtonControl>("lnkAcquireGeoPosition", true); }
        }

        /// <summary>
        /// Gets the PnlMapPreview control.
        /// </summary>
        public WebControl PnlMapPreview
        {
            get { return this.Container.GetControl<WebControl>("pnlMapPreview", true); }
        }


        #endregion

        #endregion

        #region Rendering

        /// <summary>
        /// Renders the tag Key HtmlTextWriterTag. 
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Renders the id attribute.
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
        }

        /// <summary>
        /// Renders the begin tag.
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // When there are no child controls, the div wrapper is not rendered at all.
            if (this.Controls.Count > 0)
            {
                base.RenderBeginTag(writer);
            }
        }

        /// <summary>
        /// Renders the end tag.
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            if (this.Controls.Count > 0)
            {
                base.RenderEndTag(writer);
            }
        }

        #endregion

        #region Load and Save Control State

        /// <summary>
        /// Overrides <see cref="Control.OnInit"/> to register the control for control state.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this.Page != null)
            {
                // Control state stores the provider name and the geomapping data, and it is kept
                // even when view state is disabled.
                this.Page.RegisterRequiresControlState(this);
            }
        }

        /// <summary>
        /// Override SaveControlState to store the control's state, in this case the provider name and the geomapping data
        /// </summary>
        protected override object SaveControlState()
        {
            // The order here, provider name first and then geomapping data, must match
            // LoadControlState.
            object[] state = new object[2];
            state[0] = providerName;
            state[1] = geomappingData;

            return state;
        }

        /// <summary>
        /// Override <see cref="LoadControlState"/> to restore our state.
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadControlState(object savedState)
        {
            // A null state, as happens on the first request, leaves the fields as they are.
            if (savedState != null)
            {
                object[] state = (object[])savedState;
                providerName = (string)state[0];
                geomappingData = (string)state[1];
            }
        }

        #endregion

        #region PreRendering

        /// <summary>
        /// Overrides <see cref="Control.OnPreRender"/> to register the required scripts for the control.
        /// </summary>
        /// <param name="e">
        /// The arguments specifying the event.
        /// </param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Scripts and styles are applied only when the template container exists, because
            // every child accessor below requires it.
            if (this.Page != null && this.Container != null)
            {
                //register the geomapping editor script resource in the client
                this.Page.ClientScript.RegisterClientScriptResource(typeof(GeomappingEditor), "Telerik.Events.Resources.GeomappingEditor.js");

                //register the google maps api script in the client
                if (GoogleMapsEnabled)
                {
                    // The key is appended directly to the configured URL, so the URL has to end
                    // where the key belongs, for example with "key=".
                    this.Page.ClientScript.RegisterClientScriptInclude("googleGeomapping", this.GoogleMapsAPIUrl + this.GoogleMapsAPIKey);
                }

                //register the yahoo maps api script in the client
                if (YahooMapsEnabled)
                {
                    this.Page.ClientScript.RegisterClientScriptInclude("yahooGeomapping", this.YahooMapsAPIUrl + this.YahooMapsAPIKey);
                }

                //register the live search maps api script in the client
                if (LiveMapsEnabled)
                {
                    // Live Search needs only a URL, matching LiveMapsEnabled, which does not check
                    // for a key.
                    this.Page.ClientScript.RegisterClientScriptInclude("liveSearchGeomapping", this.LiveMapsAPIUrl);
                }

                //register the Geomapping Script in the client
                this.Page.ClientScript.RegisterClientScriptResource(typeof(GeomappingEditor), "Telerik.Events.Resources.Geomapping.js");

                // The client-side editor is created only when all four address controls were
                // assigned by the host. Without them no startup script is registered, although the
                // map scripts above are still included.
                if (this.Street != null && this.City != null && this.Country != null && this.State != null)
                {
                    // The twelve arguments are positional and must match the parameter order of
                    // GeomappingEditor.Create in the script resource. Double quotes in the message
                    // are turned into single quotes so they cannot end the JavaScript string
                    // literal.
                    this.Page.ClientScript.RegisterStartupScript(typeof(GeomappingEditor), "create", string.Format("GeomappingEditor.Create(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", \"{5}\", \"{6}\", \"{7}\", \"{8}\", \"{9}\", \"{10}\", \"{11}\");",
                        this.ClientID, this.HdnChosenMapService.ClientID, this.PnlGeomapping.ClientID, this.PnlGeomappingServiceDisabled.ClientID, this.PnlMapPreview.ClientID,
                        ((WebControl)this.GeoLatitude).ClientID, ((WebControl)this.GeoLongitude).ClientID, ((WebControl)this.Street).ClientID, ((WebControl)this.City).ClientID,
                        this.Country.ClientID, this.State.ClientID, Messages.InvalidAddressMessage.Replace('"', '\'')), true);
                }

                // Both panels are reset to visible first so that each branch below only has to
                // hide one of them. Leaving out the reset would keep a "none" from an earlier
                // pass.
                this.PnlGeomapping.Style["display"] = "";
                this.PnlGeomappingServiceDisabled.Style["display"] = "";

                // geomappingServiceName is set only in SetGeomappingData, so before any data has
                // been loaded it is null and the default branch hides both panels.
                switch (this.geomappingServiceName)
                {
                    // For a known service, the position panel shows when its keys are configured;
                    // otherwise the "service disabled" panel shows instead.
                    case "google":
                        if (GoogleMapsEnabled)
                            this.PnlGeomappingServiceDisabled.Style["display"] = "none";
                        else
                            this.PnlGeomapping.Style["display"] = "none";
                        break;
                    case "yahoo":
                        if (YahooMapsEnabled)
                            this.PnlGeomappingServiceDisabled.Style["display"] = "none";
                        else
                            this.PnlGeomapping.Style["display"] = "none";
                        break;
                    case "liveSearch":
                        if (LiveMapsEnabled)
                            this.PnlGeomappingServiceDisabled.Style["display"] = "none";
                        else
                            this.PnlGeomapping.Style["display"] = "none";
                        break;
                    // With no service, or an unknown one, neither the position panel nor the
                    // disabled notice is shown.
                    default:
                        this.PnlGeomapping.Style["display"] = "none";
                        this.PnlGeomappingServiceDisabled.Style["display"] = "none";
                        break;
                }

                // The preview panel is sized and positioned here but starts hidden. The client
                // script is expected to show it.
                this.PnlMapPreview.Style["width"] = "500px";
                this.PnlMapPreview.Style["height"] = "300px";
                this.PnlMapPreview.Style["position"] = "relative";
                this.PnlMapPreview.Style["display"] = "none";
            }
        }

        #endregion

        #region Control Initialization

        /// <summary>
        /// Initializes the control with a specified content provider and content name.
        /// </summary>
        /// <param name="controlContainer">The control container.</param>
        protected override void InitializeControls(Control controlContainer)
        {
            base.InitializeControls(controlContainer);

            // The manager is rebuilt whenever the provider name no longer matches the one it was
            // created for.
            if (manager == null || manager.Content.Provider.Name != this.ProviderName)
            {
                manager = new EventsManager(ProviderName);
            }

            // "No map service" is checked first as the default. SetGeomappingData below then
            // overrides it when stored data names a known service.
            RdbNoMapService.Checked = true;
            RdbNoMapService.Attributes["onclick"] = "SelectNoService();";
            // The enabled flag is written as lower-case true or false so that it is a valid
            // JavaScript boolean literal.
            RdbGoogleMaps.Attributes["onclick"] = "SelectService('google'," + GoogleMapsEnabled.ToString().ToLower() + ");";
            RdbYahooMaps.Attributes["onclick"] = "SelectService('yahoo'," + YahooMapsEnabled.ToString().ToLower() + ");";
            RdbLiveSearchMaps.Attributes["onclick"] = "SelectService('liveSearch'," + LiveMapsEnabled.ToString().ToLower() + ");";

            //wire-up events
            GeomappingSettingsButton.Click += new EventHandler(OnShowGeomappingSettings);
            // CausesValidation is turned off so that opening the settings does not require the
            // event form to pass validation.
            GeomappingSettingsButton.CausesValidation = false;
            // The client handler returns false, so the position lookup runs in the browser and
            // does not post back.
            AttachClientOnClickEvent(LnkAcquireGeoPosition, "AcquireGeoPosition(true); return false;");

            // The stored data is applied only when it is non-empty, since SetGeomappingData needs
            // three ';'-separated parts.
            if (!String.IsNullOrEmpty(geomappingData))
                this.SetGeomappingData();
        }

        /// <summary>
        /// The onclick attribute can only be added through a concrete WebControl type, so only
        /// LinkButton, Button and ImageButton are accepted. For any other type the exception
        /// message builds itself with a cast to WebControl, and that cast fails if the control is
        /// not one.
        /// </summary>
        private void AttachClientOnClickEvent(IButtonControl control, string script)
        {
            if (control is LinkButton)
            {
                ((LinkButton)control).Attributes.Add("onclick", script);
            }
            else if (control is Button)
            {
                ((Button)control).Attributes.Add("onclick", script);
            }
            else if (control is ImageButton)
            {
                ((ImageButton)control).Attributes.Add("onclick", script);
            }
            else
            {
                throw new System.Exception(((WebControl)control).ID + " must be of type 'LinkButton', 'Button' or 'ImageButton'");
            }
        }
        #endregion

        #region Geomapping structure functions

        /// <summary>
        /// geomappingData structure {geomappingService}; {geoLatitude}; {geoLongitude}
        /// </summary>
        /// <returns></returns>
        public string CreateGeomappingData()
        {
            if (this.Container != null)
            {
                string geomappingService = this.HdnChosenMapService.Value;
                // Each coordinate is cut to its first 8 characters before it is stored, so
                // "42.6977082" is saved as "42.69770". The cut counts characters, not decimal
                // places, so a leading minus sign uses one of the eight.
                string geoLatitude = this.GeoLatitude.Text.Length > 8 ? this.GeoLatitude.Text.Substring(0, 8) : this.GeoLatitude.Text;
                string geoLongitude = this.GeoLongitude.Text.Length > 8 ? this.GeoLongitude.Text.Substring(0, 8) : this.GeoLongitude.Text;

                // The stored text is "service ; latitude ; longitude", for example "google ;
                // 42.69770 ; 23.32187". SetGeomappingData splits this on ';' and trims each part,
                // so the separator must not change unless both methods change together.
                this.geomappingData = geomappingService + " ; " + geoLatitude + " ; " + geoLongitude;
            }
            return this.geomappingData;
        }

        private string geomappingServiceName;
        private string geoLatitude;
        private string geoLongitude;
        private string geomappingData;

        /// <summary>
        /// Sets the value of the InnerControls according to the internal geomappigData
        /// </summary>
        public void SetGeomappingData()
        {
            // This expects at least three ';'-separated parts. A non-empty value with fewer parts
            // throws IndexOutOfRangeException on values[1] or values[2]. Extra parts are ignored.
            string[] values = geomappingData.Split(';');

            this.geomappingServiceName = values[0].Trim();
            this.geoLatitude = values[1].Trim();
            this.geoLongitude = values[2].Trim();

            // Only "google", "yahoo" and "liveSearch" check a radio button. Any other name leaves
            // the default set in InitializeControls, with "no map service" checked.
            switch (this.geomappingServiceName)
            {
                case "google":
                    this.RdbGoogleMaps.Checked = true;
                    break;
                case "yahoo":
                    this.RdbYahooMaps.Checked = true;
                    break;
                case "liveSearch":
                    this.RdbLiveSearchMaps.Checked = true;
                    break;
            }

            // The hidden field gets the stored name even when it matched no radio button, so that
            // name goes back into the data the next time CreateGeomappingData runs.
            this.HdnChosenMapService.Value = this.geomappingServiceName;
            this.GeoLatitude.Text = this.geoLatitude;
            this.GeoLongitude.Text = this.geoLongitude;
        }

        #endregion

        #region ViewSwitching Events

        /// <summary>
        /// Handles <see cref="IButtonControl.Click"/> button event.
        /// </summary>
        protected virtual void OnShowGeomappingSettings(object sender, EventArgs e)
        {
            // Handlers are kept in the shared Events list under a static key, so the class carries
            // no delegate field for this event.
            EventHandler handler = (EventHandler)base.Events[EventShowGeomappingSettingsKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised on clicking the 'GeomappingSettings' command.
        /// </summary>
        [Category("Action")]
        public event EventHandler ShowGeomappingSettings
        {
            add { base.Events.AddHandler(EventShowGeomappingSettingsKey, value); }
            remove { base.Events.RemoveHandler(EventShowGeomappingSettingsKey, value); }
        }

        static readonly object EventShowGeomappingSettingsKey = new object();

        #endregion
	}
    #pragma warning restore 1591
}
#pragma warning restore 0618
