using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Hosting;
using Telerik.Cms.Web;
using Telerik.Framework.Templates;
using Telerik.Framework.Web.Templates;
using Telerik.Framework.Rss;
using Telerik.Cms.Web.UI;
using Telerik.Framework;
using Telerik.Rss;
using Telerik.Cms.Engine;
using Telerik.Framework.Configuration;
using Telerik.Events.Configuration;
using Telerik.Framework.Web;
using Telerik.Framework.Web.ToolboxItems;
using Telerik.Utilities;
using Telerik.Utilities.Reflection;
using Telerik.Cms.Engine.Web;
using Telerik.Cms.Engine.Security;
using Telerik.Cms.Web.UI.Backend.Security;
using Telerik.Security.Permissions;


namespace Telerik.Events.WebControls.Rss
{

    /// <summary>
    /// Settings panel for an events feed. Call InitSettings before child controls are created,
    /// because CreateChildControls reads the stored settings only once.
    /// </summary>
    public class RssSettingsControl : CompositeControl, IRssSettingsControl
    {
        [WebSysTemplate(RssSettingsControlTemplateName, "RssSettingsControl_Desc", "/Events", false, "2009-03-07")]
        public string ControlTemplatePath
        {
            get { return controlTemplatePath; }
            set { controlTemplatePath = value; }
        }

        private const string RssSettingsControlTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.RssSettingsControlTemplate.ascx";
        private ITemplate controlTemplate;
        private string controlTemplatePath;
        private GenericContainer ctrlContainer;
        private PropertyDescriptorCollection properties;
        private IDictionary<string, string> settings = null;
        private PropertyEditorDialog editorDialog;

        private EventsManager manager;

        /// <summary>
        /// Gets the name of the layout template.
        /// </summary>
        /// <value>The name of the layout template.</value>
        protected virtual string LayoutTemplateName
        {
            get { return RssSettingsControlTemplateName; }
        }

        /// <summary>
        /// Gets the control template.
        /// </summary>
        /// <value>The control template.</value>
        public ITemplate ControlTemplate
        {
            get
            {
                if (controlTemplate == null)
                {
                    // The template is resolved lazily and cached, so ProviderName must be set
                    // before the first read to affect which template is chosen.
                    controlTemplate = ControlUtils.GetTemplate(ControlTemplatePath, LayoutTemplateName, this.GetType(), this.GetType(), this.GetType(), ProviderName);
                }
                return controlTemplate;
            }
            set
            {
                controlTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        public string ProviderName
        {
            get
            {
                object o = ViewState["ProviderName"];
                if (o == null)
                    return string.Empty;

                return (string)o;
            }
            set
            {
                ViewState["ProviderName"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the single events URL.
        /// </summary>
        /// <value>The single events URL.</value>
        public string SingleEventsUrl
        {
            get { return SingleEventsUrlText.Text; }
            set { SingleEventsUrlText.Text = value; }
        }

        /// <summary>
        /// The manager is created on first use for the current ProviderName. Changing the provider
        /// later needs a new instance, as ProviderName_SelectedIndexChanged does.
        /// </summary>
        private EventsManager Manager
        {
            get
            {
                if (manager == null)
                    manager = new EventsManager(ProviderName);

                return manager;
            }
        }

        private PropertyDescriptorCollection Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = TypeDescriptor.GetProperties(this);
                }
                return properties;
            }
        }
        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        protected virtual GenericContainer Container
        {
            get
            {
                if (ctrlContainer == null)
                {
                    ctrlContainer = new GenericContainer();
                    // Reading Container the first time instantiates the template, and every
                    // child-control getter below goes through it.
                    ControlTemplate.InstantiateIn(ctrlContainer);
                }
                return ctrlContainer;
            }
        }

        /// <summary>
        /// Gets the provider name list.
        /// </summary>
        /// <value>The provider name list.</value>
        protected virtual ListControl ProviderNameList
        {
            get { return Container.GetControl<ListControl>("eventsProvider", true); }
        }

        /// <summary>
        /// Gets the single events URL text.
        /// </summary>
        /// <value>The single events URL text.</value>
        protected virtual IEditableTextControl SingleEventsUrlText
        {
            get { return Container.GetControl<IEditableTextControl>("singleEventsUrl", true); }
        }

        /// <summary>
        /// Gets the items count.
        /// </summary>
        /// <value>The items count.</value>
        protected virtual IEditableTextControl ItemsCount
        {
            get { return Container.GetControl<IEditableTextControl>("itemsCount", true); }
        }

        /// <summary>
        /// Gets the length of the summary.
        /// </summary>
        /// <value>The length of the summary.</value>
        protected virtual IEditableTextControl SummaryLength
        {
            get { return Container.GetControl<IEditableTextControl>("summaryLength", true); }
        }

        /// <summary>
        /// Gets the type of the syndication.
        /// </summary>
        /// <value>The type of the syndication.</value>
        protected virtual DropDownList SyndicationType
        {
            get { return Container.GetControl<DropDownList>("syndicationType", true); }
        }

        /// <summary>
        /// Gets the select single events URL button.
        /// </summary>
        /// <value>The select single events URL button.</value>
        protected virtual IButtonControl SelectSingleEventsUrl
        {
            get { return Container.GetControl<IButtonControl>("selectSingleEventsUrl", true); }
        }

        /// <summary>
        /// Gets the all events radio button.
        /// </summary>
        /// <value>The all events radio button.</value>
        protected virtual RadioButton AllEvents
        {
            get { return Container.GetControl<RadioButton>("allEvents", true); }
        }

        /// <summary>
        /// Gets the chose categories radio button.
        /// </summary>
        /// <value>The chose categories radio button.</value>
        protected virtual RadioButton ChooseCategories
        {
            get { return Container.GetControl<RadioButton>("chooseCategories", true); }
        }

        /// <summary>
        /// Gets the categories list.
        /// </summary>
        /// <value>The categories list.</value>
        protected virtual CheckBoxList CategoriesList
        {
            get { return Container.GetControl<CheckBoxList>("categoriesList", true); }
        }

        /// <summary>
        /// Gets the blogs list div.
        /// </summary>
        /// <value>The blogs list div.</value>
        protected virtual HtmlGenericControl BlogsListDiv
        {
            // The lookup ID "blogsListDib" has to match the control ID in the template exactly.
            get { return Container.GetControl<HtmlGenericControl>("blogsListDib", true); }
        }

        /// <summary>
        /// Gets the check box div.
        /// </summary>
        /// <value>The check box div.</value>
        protected virtual HtmlGenericControl CheckBoxDiv
        {
            get { return Container.GetControl<HtmlGenericControl>("eventsToChooseOptions", true); }
        }

        /// <summary>
        /// Gets the radio buttons UL.
        /// </summary>
        /// <value>The radio buttons UL.</value>
        protected virtual HtmlGenericControl RadioButtonsUl
        {
            get { return Container.GetControl<HtmlGenericControl>("eventsToChoose", true); }
        }

        /// <summary>
        /// Gets the summary LI.
        /// </summary>
        /// <value>The summary LI.</value>
        protected virtual HtmlGenericControl SummaryLi
        {
            get { return Container.GetControl<HtmlGenericControl>("summaryLengthLi", true); }
        }

        /// <summary>
        /// Gets the provider name LI.
        /// </summary>
        /// <value>The provider name LI.</value>
        protected virtual HtmlGenericControl ProviderNameLi
        {
            get { return Container.GetControl<HtmlGenericControl>("providerNameLi", true); }
        }

        /// <summary>
        /// Writes the HTML beginning tag of the WebControl to the tag writer.
        /// </summary>
        /// <param name="writer">An <see cref="T:System.Web.UI.HtmlTextWriter"></see> that represents the output stream for rendering HTML tags.</param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// Writes the "/&gt;" and the markup character for end tags of controls that do not have content between the opening and closing tags.
        /// </summary>
        /// <param name="writer">An <see cref="T:System.Web.UI.HtmlTextWriter"></see> that writes HTML markup to the specified text writer.</param>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// When overridden in a derived class, creates the <see cref="T:System.Web.UI.WebControls.WebControl"></see> child controls to render.
        /// </summary>
        protected override void CreateChildControls()
        {
            editorDialog = new PropertyEditorDialog();
            editorDialog.TypeContainer = this;
            // The dialog must be added to Controls before it can raise PropertyChanged on
            // postback.
            editorDialog.PropertyChanged += new PropertyValueChangedEventHandler(editorDialog_PropertyChanged);
            Controls.Add(editorDialog);

            PropertyDescriptor propertyDescriptor = Properties.Find("SingleEventsUrl", false);

            SingleEventsUrlText.TextChanged += new EventHandler(SingleEventsUrlText_TextChanged);

            string[] providerNames = null;
            int providerCount = ConfigHelper.Handler.GenericContentProviders.Count;
            // The list is built only when more than one provider is configured. Slots for
            // providers the user may not view stay null and are skipped below.
            if (providerCount > 1)
            {
                int i = 0;
                providerNames = new string[providerCount];
                foreach (GenericContentElement genCE in ConfigHelper.Handler.GenericContentProviders)
                {
                    GlobalPermission gp = new GlobalPermission(EventsManager.SecurityRoots[genCE.ProviderName], CrudRights.View);
                    if (gp.CheckDemand())
                        providerNames[i++] = genCE.ProviderName;
                }
            }

            ProviderNameList.SelectedIndexChanged += new EventHandler(ProviderName_SelectedIndexChanged);
            ProviderNameList.AutoPostBack = true;

            if (providerNames != null)
            {
                foreach (string prName in providerNames)
                    if (!string.IsNullOrEmpty(prName))
                    {
                        ListItem li = new ListItem(prName.Replace('_', ' '), prName);
                        ProviderNameList.Items.Add(li);
                    }
            }

            // With one provider or none the selector is hidden. Zero items means no provider value
            // will be saved.
            ProviderNameLi.Visible = ProviderNameList.Items.Count > 1;

            SelectSingleEventsUrl.CommandName = "Telerik.Cms.Web.UI.UrlEditorWrapper, Telerik.Cms";
            // The command argument is the property name. SelectSingleEventsUrl_Command looks up
            // the descriptor again by this name.
            SelectSingleEventsUrl.CommandArgument = propertyDescriptor.Name;
            SelectSingleEventsUrl.Command += new CommandEventHandler(SelectSingleEventsUrl_Command);

            // List values come from the enum's order: the first three SyndicationType values map
            // to Full, Summary and TitleOnly. Reordering the enum changes which label carries
            // which value.
            SyndicationType.Items.Add(new ListItem(Resources.Messages.FullDD, Enum.GetValues(typeof(SyndicationType)).GetValue(0).ToString()));
            SyndicationType.Items.Add(new ListItem(Resources.Messages.SummaryDD, Enum.GetValues(typeof(SyndicationType)).GetValue(1).ToString()));
            SyndicationType.Items.Add(new ListItem(Resources.Messages.TitleOnlyDD, Enum.GetValues(typeof(SyndicationType)).GetValue(2).ToString()));

            FillCategoryList();
            // The default summary length is written first, so a fresh control with no saved
            // settings still shows a number.
            SummaryLength.Text = SummarySettings.Default.Count.ToString();

            if (settings != null && settings.Count > 0)
            {
                string sumSettingsString;
                SummarySettings sumSettings;
                if(settings.TryGetValue("SummarySettings", out sumSettingsString))
                    sumSettings = SummarySettings.Parse(sumSettingsString);
                else
                    sumSettings = SummarySettings.Default;
                // A stored count of zero or less falls back to the default count.
                if (sumSettings.Count > 0)
                    SummaryLength.Text = sumSettings.Count.ToString();
                else
                    SummaryLength.Text = SummarySettings.Default.Count.ToString();
                // These keys are read with the indexer, so each one must be present or a
                // KeyNotFoundException is thrown. SaveSettings always writes all of them.
                SyndicationType.SelectedValue = settings["SyndicationType"];
                // Setting ProviderName here keeps ViewState in step with the selected list item.
                ProviderNameList.SelectedValue = ProviderName = settings["ProviderName"];
                // The categories were filled from the provider before it was set, so a manager
                // for the saved provider fills them again before its selections are applied.
                manager = new EventsManager(ProviderName);
                FillCategoryList();
                SingleEventsUrlText.Text = settings["ItemUrl"];
                ItemsCount.Text = settings["ItemCount"];

                string filterExpr = settings["FilterExpr"];
                if (string.IsNullOrEmpty(filterExpr))
                {
                    AllEvents.Checked = true;
                    ChooseCategories.Checked = false;
                    // An empty filter means all events. The CSS class matches what the client
                    // script expects for the "all" state.
                    CheckBoxDiv.Attributes["class"] = "RssBlogListAll";
                }
                else
                {
                    ChooseCategories.Checked = true;
                    AllEvents.Checked = false; 
                    // The filter is a semicolon-separated list of category names, for example
                    // "Music;Sports". Names that no longer exist are ignored.
                    string[] selectedCategories = filterExpr.Split(';');
                    foreach (string categoryName in selectedCategories)
                        foreach (ListItem li in CategoriesList.Items)
                            if (li.Value == categoryName)
                                li.Selected = true;
                }
            }
            Controls.Add(Container);
        }
        private void FillCategoryList()
        {
            IList catList = Manager.Content.GetCategories();
            CategoriesList.Items.Clear();
            ListItem li;
            foreach (ICategory item in catList)
            {
                // The category name is used as both text and value. The filter therefore stores
                // names, not IDs.
                li = new ListItem(item.CategoryName, item.CategoryName);
                CategoriesList.Items.Add(li);
            }
        }

        private void ProviderName_SelectedIndexChanged(object sender, EventArgs e)
        {
            ProviderName = ((ListControl)sender).SelectedValue;
            // A new manager is created so that FillCategoryList reads from the newly chosen
            // provider.
            manager = new EventsManager(ProviderName);
            FillCategoryList();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.PreRender"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Compares against the enum name, which is the value of the list item, not its
            // localized label.
            if (SyndicationType.SelectedValue == "Summary")
                SummaryLi.Style.Add(HtmlTextWriterStyle.Display, "block");
            else
                SummaryLi.Style.Add(HtmlTextWriterStyle.Display, "none");

            this.Page.ClientScript.RegisterClientScriptResource(
                        typeof(RssSettingsControl), "Telerik.Events.Resources.Rss.js");

            SyndicationType.Attributes["onchange"] = "showLengthFieldEvents(this, '" + SummaryLi.ClientID + "'); return false;";
            AllEvents.Attributes["onclick"] = "manageCheckboxesEvents('" + CheckBoxDiv.ClientID + "', this.value);";
            ChooseCategories.Attributes["onclick"] = "manageCheckboxesEvents('" + CheckBoxDiv.ClientID + "', this.value);";
            string selectedId = AllEvents.Checked ? AllEvents.ID : ChooseCategories.ID;
            // A constant key means the script block is registered once per page. A second instance
            // of this control on the same page would not get its own call.
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(RssSettingsControl), Guid.Empty.ToString(), "setOnLoadEvents('" + CheckBoxDiv.ClientID + "', '" + selectedId + "');", true);
            
        }

        private void SelectSingleEventsUrl_Command(object sender, CommandEventArgs e)
        {
            string propertyName = (string)e.CommandArgument;
            PropertyDescriptor propertyDescriptor = Properties.Find(propertyName, false);
            // The converter turns the value of the named property into the string that the editor
            // dialog uses as its initial value.
            string sValue = propertyDescriptor.Converter.ConvertToInvariantString(propertyDescriptor.GetValue(this));
            editorDialog.Show(propertyName, e.CommandName, sValue, this);
        }

        private void SingleEventsUrlText_TextChanged(object sender, EventArgs e)
        {
            string url = ((ITextControl)sender).Text;
            PropertyDescriptor propertyDescriptor = Properties.Find("SingleEventsUrl", false);
            propertyDescriptor.SetValue(this, ReflectionHelper.GetPropertyValueFromString(propertyDescriptor, url));
        }

        private void editorDialog_PropertyChanged(object source, PropertyValueChangedEventArgs e)
        {
            SetProperty(this, Properties, e.PropertyName, e.PropertyValue);
        }

        private void SetProperty(object component, PropertyDescriptorCollection controlProperties, string name, object value)
        {
            PropertyDescriptor propertyDescriptor = controlProperties.Find(name, false);
            // The descriptor setter already assigns the property. The switch below repeats it for
            // SingleEventsUrl by assigning the text box directly.
            propertyDescriptor.SetValue(component, value);

            switch (name)
            {
                case "SingleEventsUrl":
                    SingleEventsUrl = (string)value;
                    break;
            }
        }

        /// <summary>
        /// Inits the settings.
        /// </summary>
        /// <param name="rssSettings">The rss settings.</param>
        public void InitSettings(IDictionary<string, string> rssSettings)
        {
            settings = rssSettings;
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <returns>The saved settings.</returns>
        public IDictionary<string, string> SaveSettings()
        {
            // A fresh dictionary replaces the one given to InitSettings, so keys not written here
            // are dropped.
            settings = new Dictionary<string, string>();
            settings["ProviderName"] = ProviderNameList.SelectedValue;
            settings["ItemUrl"] = SingleEventsUrlText.Text;
            settings["ItemCount"] = ItemsCount.Text;

            // If neither radio button is checked, "FilterExpr" is not written, and the view and
            // the reload step will then fail on the missing key.
            if(AllEvents.Checked)
                settings["FilterExpr"] = "";
            else if (ChooseCategories.Checked)
            {
                StringBuilder buffer = new StringBuilder();
                foreach (ListItem li in CategoriesList.Items)
                {
                    if (li.Selected)
                    {
                        buffer.Append(li.Value);
                        buffer.Append(";");
                    }
                }

                // The trailing separator is trimmed, so two selected names give "A;B". Selecting
                // none gives an empty string, which is read back as "all events".
                settings["FilterExpr"] = buffer.ToString().TrimEnd(';');
            }

            settings["SyndicationType"] = SyndicationType.SelectedValue;
            // Enum.Parse throws if the selected value is empty or not an enum name.
            SyndicationType type = (SyndicationType)Enum.Parse(typeof(SyndicationType), SyndicationType.SelectedValue);
            SummarySettings sumSettings;
            if (type == Telerik.Rss.SyndicationType.Full)
                sumSettings = new SummarySettings();
            else if(type == Telerik.Rss.SyndicationType.Summary)
            {
                // A length that is not a number is saved as the default count.
                int summaryLength;
                if (!int.TryParse(SummaryLength.Text, out summaryLength))
                    summaryLength = SummarySettings.Default.Count;
                sumSettings = new SummarySettings(SummarySettings.SummaryMode.Count, summaryLength, false);
            }
            else 
                sumSettings = new SummarySettings("Title");
            settings["SummarySettings"] = sumSettings.ToString();

            return settings;
        }

    }
}
