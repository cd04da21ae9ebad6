/*
 * A back-office view that edits the map service settings of the events module. Initialization
 * fills five text boxes from ConfigHelper.Handler, hooks the save button's Command, and hooks the
 * cancel button's Click only in dialog mode. Saving copies the five box values into private
 * fields, passes them in one call to EventsManager.SaveGeomappingSettings, and reports the result
 * through the message control. The view is in dialog mode whenever the query string holds a value
 * under ParameterKey. In that mode, cancel or a successful save navigates back to the item edit
 * view for DataItemId, or to the new-item view when that id is empty.
 */
using System;
using System.ComponentModel;
using System.Configuration.Provider;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Hosting;
using System.Web;

using Telerik.Web.UI;
using Telerik.Cms.Engine;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.Design;
using Telerik.Personalization;
using Telerik.Security;
using Telerik.Security.WebControls;
using Telerik.Security.WebControls.Admin;

using Telerik.Rss.WebControls;
using Telerik.Events.Resources;
using Telerik.Events.Configuration;

namespace Telerik.Events.WebControls.Admin
{
    #pragma warning disable 1591
    /// <summary>
    /// Represents the GeomappingSettingsView - view for settings for Geomapping Services for Events module.
    /// </summary>
    /// <typeparam name="THost">The type of the host control.</typeparam>
    public class GeomappingSettingsView<THost> : ViewModeControl<THost>
        where THost : EventsControlPanel
    {
        #region Constants

        /// <summary>
        /// Default template name.
        /// </summary>
        public const string EventsGeomappingSettingsTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.GeomappingSettingsView.ascx";

        /// <summary>
        /// Default localization file Resource ID.
        /// </summary>
        public const string EventsGeomappingSettingsLocalizationFile = "Telerik.Events.Resources.Messages.resx";

        #endregion

        #region Template properties

        protected override string LayoutTemplateName
        {
            get { return GeomappingSettingsView<THost>.EventsGeomappingSettingsTemplateName; }
        }

        /// <summary>
        /// Backs LayoutTemplatePath and stays null until something sets it. LayoutTemplateName, by
        /// contrast, always returns the constant.
        /// </summary>
        string layoutTemplatePath;

        [
        WebSysTemplate(EventsGeomappingSettingsTemplateName, "GeomappingSettingsView_Template_Desc", "/Events/", false, "2009-01-14"),
        ]
        public override string LayoutTemplatePath
        {
            get { return this.layoutTemplatePath; }
            set { this.layoutTemplatePath = value; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Delegates to the host control panel's manager, so settings are saved through the
        /// provider the host already uses.
        /// </summary>
        public virtual EventsManager EventsManager
        {
            get { return this.Host.EventsManager; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// These fields only hold the values last read by SaveGeomappingSettings just before they
        /// are passed on. No other member reads them.
        /// </summary>
        private string googleMapsAPIKey;
        private string googleMapsAPIUrl;
        private string yahooMapsAPIKey;
        private string yahooMapsAPIUrl;
        private string liveMapsAPIUrl;

        #endregion

        #region Protected Props

        /// <summary>
        /// Each accessor looks the control up by ID on every call. Most pass true, but FaqSection
        /// and WorkAreaSection pass false and are null-checked in InitializeControls, so a template
        /// may leave those two out.
        /// </summary>
        protected ITextControl GoogleMapsAPIKey
        {
            get { return this.Container.GetControl<ITextControl>("googleMapsAPIKey", true); }
        }

        protected ITextControl GoogleMapsAPIUrl
        {
            get { return this.Container.GetControl<ITextControl>("googleMapsAPIUrl", true); }
        }

        protected ITextControl YahooMapsAPIKey
        {
            get { return this.Container.GetControl<ITextControl>("yahooMapsAPIKey", true); }
        }

        protected ITextControl YahooMapsAPIUrl
        {
            get { return this.Container.GetControl<ITextControl>("yahooMapsAPIUrl", true); }
        }

        protected ITextControl LiveSearchMapsAPIUrl
        {
            get { return this.Container.GetControl<ITextControl>("liveSearchMapsAPIUrl", true); }
        }

        protected IButtonControl Save
        {
            get { return this.Container.GetControl<IButtonControl>("save", true); }
        }

        protected MessageControl MessageCtrl
        {
            get { return this.Container.GetControl<MessageControl>("message1", true); }
        }

        protected PlaceHolder PlhDialogCommands
        {
            get { return this.Container.GetControl<PlaceHolder>("plhDialogCommands", true); }
        }

        protected IButtonControl CancelButton1
        {
            get { return this.Container.GetControl<IButtonControl>("cancelButton1", true); }
        }

        protected HtmlGenericControl FaqSection
        {
            get { return this.Container.GetControl<HtmlGenericControl>("divFaq", false); }
        }

        protected HtmlGenericControl WorkAreaSection
        {
            get { return this.Container.GetControl<HtmlGenericControl>("divWorkArea", false); }
        }

        #endregion

        /// <summary>
        /// Gets an additional key for differentiation in the template cache.
        /// </summary>
        protected override string AdditionalTemplateKey
        {
            // Reads the provider name through Host.EventsManager directly rather than the virtual
            // EventsManager property, so overriding that property does not change the template
            // cache key.
            get { return this.Host.EventsManager.Content.Provider.Name; }
        }

        protected override void InitializeControls(Control viewContainer)
        {
            base.InitializeControls(viewContainer);

            // The FAQ column stays visible unless the global personalization value "showFaq" is
            // false; it defaults to true. When it is hidden and the provider does not allow
            // localization, " noInfoColumn" is appended to the work area's class. For example,
            // "workArea" becomes "workArea noInfoColumn", and a missing class becomes "
            // noInfoColumn". The Contains check keeps repeated initializations from adding it
            // twice.
            if(FaqSection != null)
            {
                bool showFaq = PersonalizationManager.DefaultInstance.GetGlobalValue<bool>("showFaq", true);

                FaqSection.Visible = showFaq;

                if (!showFaq && !this.Host.Manager.Provider.AllowLocalization && WorkAreaSection != null)
                {
                    string classes = WorkAreaSection.Attributes["class"];

                    if (string.IsNullOrEmpty(classes))
                    {
                        classes = string.Empty;
                    }

                    if (!classes.Contains("noInfoColumn"))
                    {
                        classes = classes + " noInfoColumn";
                    }

                    WorkAreaSection.Attributes["class"] = classes;
                }
            }

            // Runs after the base initialization, because the accessors it uses need the
            // container's child controls.
            CreateGeomappingSettingsView();
        }

        protected virtual void CreateGeomappingSettingsView()
        {
            // button_Command switches on this exact name. If one of the two is renamed without the
            // other, clicking save does nothing.
            Save.CommandName = "SaveGeomappingSettings";
            Save.Command += new CommandEventHandler(this.button_Command);

            LoadGeomappingSettings();

            // Same dialog-mode test as in button_Command. Any non-empty value under ParameterKey
            // counts as dialog mode.
            if (!string.IsNullOrEmpty(Page.Request.QueryString[ParameterKey]))
            {
                PlhDialogCommands.Visible = true;

                // The cancel handler is only attached when the placeholder holding the dialog
                // commands is shown.
                CancelButton1.Click += new EventHandler(this.GeomappingSettingsCancelButton1_Click);
            }
            else
            {
                PlhDialogCommands.Visible = false;
            }


        }

        private void SaveGeomappingSettings()
        {
            this.googleMapsAPIKey = GoogleMapsAPIKey.Text;
            this.googleMapsAPIUrl = GoogleMapsAPIUrl.Text;
            this.yahooMapsAPIKey = YahooMapsAPIKey.Text;
            this.yahooMapsAPIUrl = YahooMapsAPIUrl.Text;
            this.liveMapsAPIUrl = LiveSearchMapsAPIUrl.Text;

            // All five values are saved in one call, and the result decides which message is
            // shown, and so whether the dialog returns. After saving, the fields are not reloaded
            // from ConfigHelper.
            bool saveOperationSuccessful = this.EventsManager.SaveGeomappingSettings(googleMapsAPIKey, googleMapsAPIUrl,
                yahooMapsAPIKey, yahooMapsAPIUrl, liveMapsAPIUrl);

            // The Mode set here is read back by button_Command to decide whether to navigate away.
            if (saveOperationSuccessful)
            {
                MessageCtrl.Message = Messages.GeomappingSettingsUpdated_Success;
                MessageCtrl.Mode = MessageMode.Success;
            }
            else
            {
                MessageCtrl.Message = Messages.GeomappingSettingsUpdated_Failure;
                MessageCtrl.Mode = MessageMode.Failure;
            }
        } 

        /// <summary>
        /// Always reads the stored configuration, not the values the user last typed.
        /// </summary>
        private void LoadGeomappingSettings()
        {
            GoogleMapsAPIKey.Text = ConfigHelper.Handler.GoogleMapsAPIKey;
            GoogleMapsAPIUrl.Text = ConfigHelper.Handler.GoogleMapsAPIUrl;
            YahooMapsAPIKey.Text = ConfigHelper.Handler.YahooMapsAPIKey;
            YahooMapsAPIUrl.Text = ConfigHelper.Handler.YahooMapsAPIUrl;
            LiveSearchMapsAPIUrl.Text = ConfigHelper.Handler.LiveSearchMapsAPIUrl;
        }

        /// <summary>
        /// A non-empty id opens the edit view for that item, passing the id as a string. Guid.Empty
        /// opens the new-item view instead, which covers an event that has not been saved yet.
        /// </summary>
        private void NavigateViewCommand(Guid id)
        {
            if (id != Guid.Empty)
            {
                this.NavigateRootViewCommand(id.ToString(), typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemEdit));
            }
            else
            {
                this.NavigateRootViewCommand(typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemNew));
            }
        }

        private void GeomappingSettingsCancelButton1_Click(object sender, EventArgs e)
        {
            NavigateViewCommand(DataItemId);
        }

        /// <summary>
        /// Only the "SaveGeomappingSettings" command is handled; any other command name falls
        /// through and does nothing.
        /// </summary>
        private void button_Command(object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
			{
				case "SaveGeomappingSettings":

                    SaveGeomappingSettings();
                    
                    // A redirect happens only in dialog mode and after a successful save. Otherwise
                    // the page stays put so the success or failure message can be seen.
                    if (!string.IsNullOrEmpty(Page.Request.QueryString[ParameterKey]) && MessageCtrl.Mode == MessageMode.Success)
    				{
                        NavigateViewCommand(DataItemId);
                    }

                    break;
            }
        }
    }
    #pragma warning restore 1591
}
