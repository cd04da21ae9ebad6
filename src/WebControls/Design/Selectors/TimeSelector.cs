/*
 * Shows three checkboxes for past, current and future items, built from a template into a private
 * container that finds them by id. Their captions and starting checked state come from view state,
 * falling back to resource strings and true. ShowPastItems, ShowCurrentItems and ShowFutureItems
 * read or set the boxes directly after making sure the children exist. A change to any box raises
 * the single Changed event. Before rendering, the control registers its client script and puts an
 * onclick on each box's input.
 */
#region Using directives

using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Telerik.Security.Permissions;
using Telerik.Framework.Web;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using Telerik.Cms.Common;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Engine.WebControls.Design.Selectors;
using Telerik.Cms.Web.UI.WebControls.Design.Selectors;
using Telerik.Cms.Common.Settings;
using Telerik.Framework.Web.UI.WebControls;
using Telerik.Cms.Templates;
using Telerik.Framework.Web.Utilities.Picker;

#endregion

namespace Telerik.Events.WebControls.Design.Selectors
{
    ///<summary>
    /// Control for selecting past, current and future items
    ///</summary>
    /// 
    [ParseChildren(true), PersistChildren(false)]
    public class TimeSelector : CompositeControl
    {
        /// <summary>
        /// Contains an id for the associated embedded template
        /// </summary>
        public const string TimeSelectorDesignerTemplate = "Telerik.Events.Resources.ControlTemplates.Backend.Design.TimeSelectorTemplate.ascx";

        #region Properties

        /// <summary>
        /// Gets or sets the ItemTemplate template.
        /// </summary>
        [Description("Gets or sets the ItemTemplate template.")]
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TimeSelector))]
        [Browsable(false), DefaultValue(typeof(ITemplate), "")]
        public ITemplate ItemTemplate
        {
            get
            {
                // Loaded once and cached. GetTemplate receives the path (an empty string unless
                // set), the embedded template name and both assembly types.
                if (this.itemTemplate == null)
                {
                    this.itemTemplate = ControlUtils.GetTemplate(this.ItemTemplatePath, TimeSelectorDesignerTemplate, this.AssemblyInfo, this.LocalizationAssemblyInfo, this.GetType(), string.Empty);
                }
                return this.itemTemplate;
            }
            set
            {
                this.itemTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets path to the template used for the rendering of the control.
        /// </summary>
        [Description("Gets or sets path to the template used for the rendering of the control.")]
        [Telerik.Cms.Common.WebSysTemplate(TimeSelectorDesignerTemplate,
               "TimeSelector_ItemTemplate_Desc",
               "/Events/",
               true,
               "2009-02-03")]
        [Themeable(false), Category("Appearance"), Browsable(false)]
        public string ItemTemplatePath
        {
            get
            {
                // An unset path reads as an empty string, never null.
                object val = this.ViewState["ItemTemplatePath"];
                if (val != null)
                    return (string)val;
                else
                    return string.Empty;
            }
            set
            {
                this.ViewState["ItemTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the assembly resource type.
        /// </summary>
        /// <value>Type instance</value>
        /// <remarks>The <see cref="T:Telerik.Cms.Common.WebResourceAttribute"/> applied
        /// to the assembly using which assembly resource the webcontrol should load templates from.
        /// This allows for the controls and templates related to them to be seen in separate modules
        /// without introducing new attributes per module.
        /// </remarks>
        public virtual Type AssemblyInfo
        {
            get
            {
                // Defaults to the runtime type, so a subclass points at its own assembly unless a
                // type is set; setting null restores that default on the next read.
                if (this.assemblyInfo == null)
                    this.assemblyInfo = this.GetType();

                return this.assemblyInfo;
            }
            set
            {
                this.assemblyInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the localization assembly resource type.
        /// </summary>
        /// <value>Type instance</value>
        /// <remarks>The <see cref="T:Telerik.Cms.Common.WebResourceAttribute"/> applied
        /// to the assembly using which assembly resource the webcontrol should load resources from.
        /// This allows for localization-related resources for the controls and templates related to them
        /// to be seen in separate modules without introducing new attributes per module.
        /// </remarks>
        public virtual Type LocalizationAssemblyInfo
        {
            get
            {
                // Has the same default as AssemblyInfo but is held separately, so templates and
                // localization resources can come from different assemblies.
                if (this.localizationAssemblyInfo == null)
                    this.localizationAssemblyInfo = this.GetType();

                return this.localizationAssemblyInfo;
            }
            set
            {
                this.localizationAssemblyInfo = value;
            }
        }

        public string PastItemsText
        {
            get
            {
                var viewState = this.ViewState["PastItemsText"];
                if (viewState != null)
                    return (string)viewState;

                // A caption stored in view state wins; otherwise the resource string is read on
                // each access.
                return Telerik.Events.Resources.Messages.PastItems;
            }
            set
            {
                this.ViewState["PastItemsText"] = value;
            }
        }

        public string CurrentItemsText
        {
            get
            {
                var viewState = this.ViewState["CurrentItemsText"];
                if (viewState != null)
                    return (string)viewState;

                return Telerik.Events.Resources.Messages.CurrentItems;
            }
            set
            {
                this.ViewState["CurrentItemsText"] = value;
            }
        }

        public string FutureItemsText
        {
            get
            {
                var viewState = this.ViewState["FutureItems"];
                if (viewState != null)
                    return (string)viewState;

                return Telerik.Events.Resources.Messages.FutureItems;
            }
            set
            {
                this.ViewState["FutureItems"] = value;
            }
        }

        public bool PastItemsCheckedByDefault
        {
            get
            {
                var viewState = this.ViewState["PastItemsCheckedByDefault"];
                // Unset means checked, so a fresh selector starts with all three boxes ticked. The
                // value matters only when CreateChildControls runs.
                if (viewState == null)
                    return true;
                return (bool)viewState;
            }
            set
            {
                this.ViewState["PastItemsCheckedByDefault"] = value;
            }
        }

        public bool CurrentItemsCheckedByDefault
        {
            get
            {
                var viewState = this.ViewState["CurrentItemsCheckedByDefault"];
                if (viewState == null)
                    return true;
                return (bool)viewState;
            }
            set
            {
                this.ViewState["CurrentItemsCheckedByDefault"] = value;
            }
        }

        public bool FutureItemsCheckedByDefault
        {
            get
            {
                var viewState = this.ViewState["FutureItemsCheckedByDefault"];
                if (viewState == null)
                    return true;
                return (bool)viewState;
            }
            set
            {
                this.ViewState["FutureItemsCheckedByDefault"] = value;
            }
        }

        public bool ShowPastItems
        {
            get
            {
                // EnsureChildControls builds the container first if needed, so these work before
                // rendering. If CreateChildControls runs again later, though, the CheckedByDefault
                // values overwrite whatever was set here.
                EnsureChildControls();

                return this.container.PastItems.Checked;
            }
            set
            {
                EnsureChildControls();

                this.container.PastItems.Checked = value;
            }
        }

        public bool ShowCurrentItems
        {
            get
            {
                EnsureChildControls();

                return this.container.CurrentItems.Checked;
            }
            set
            {
                EnsureChildControls();

                this.container.CurrentItems.Checked = value;
            }
        }

        public bool ShowFutureItems
        {
            get
            {
                EnsureChildControls();

                return this.container.FutureItems.Checked;
            }
            set
            {
                EnsureChildControls();

                this.container.FutureItems.Checked = value;
            }
        }

        #endregion

        #region Control Methods

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The resource script is keyed by type, so several selectors on one page share a
            // single copy. The startup call is keyed by ClientID, so each instance gets its own
            // TimeSelector.Create call with its three checkbox client ids.
            if (this.Page != null && this.container != null)
            {
                this.Page.ClientScript.RegisterClientScriptResource(typeof(TimeSelector), "Telerik.Events.Resources.TimeSelector.js");
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), string.Format("createTimeSelector{0}", this.ClientID), string.Format("TimeSelector.Create('{0}', '{1}', '{2}');",
                    this.container.PastItems.ClientID,
                    this.container.CurrentItems.ClientID,
                    this.container.FutureItems.ClientID), true);
            }

            if (this.container != null)
            {
                // InputAttributes puts the handler on the input element itself rather than on the
                // span a CheckBox renders around it.
                this.container.PastItems.InputAttributes["onclick"] = "TimeSelected(this);";
                this.container.CurrentItems.InputAttributes["onclick"] = "TimeSelected(this);";
                this.container.FutureItems.InputAttributes["onclick"] = "TimeSelected(this);";
            }
        }

        protected override void CreateChildControls()
        {
            // Clearing first means a second call rebuilds the children instead of doubling them.
            this.Controls.Clear();

            this.container = new TimeSelectorContainer();
            // The template has to provide checkboxes with the ids pastItems, currentItems and
            // futureItems, because the container's properties look them up by those ids.
            ItemTemplate.InstantiateIn(this.container);

            this.container.PastItems.Text = this.PastItemsText;
            this.container.CurrentItems.Text = this.CurrentItemsText;
            this.container.FutureItems.Text = this.FutureItemsText;

            this.container.PastItems.Checked = this.PastItemsCheckedByDefault;
            this.container.CurrentItems.Checked = this.CurrentItemsCheckedByDefault;
            this.container.FutureItems.Checked = this.FutureItemsCheckedByDefault;

            // All three boxes share one handler, so Changed doesn't say which box moved; listeners
            // read the Show properties instead.
            this.container.PastItems.CheckedChanged += new EventHandler(this.Checkbox_CheckedChanged);
            this.container.CurrentItems.CheckedChanged += new EventHandler(this.Checkbox_CheckedChanged);
            this.container.FutureItems.CheckedChanged += new EventHandler(this.Checkbox_CheckedChanged);

            this.Controls.Add(this.container);
        }

        protected virtual void Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        protected virtual void OnChanged(EventArgs args)
        {
            // With no subscribers nothing is raised. Subclasses can override this to act on every
            // change without subscribing.
            if (this.Changed != null)
                this.Changed(this, args);
        }

        #endregion

        #region Events

        public delegate void ChangedEventHandler(object sender, EventArgs args);

        public event ChangedEventHandler Changed;

        #endregion

        #region Private fields

        private ITemplate itemTemplate;
        /// <summary>
        /// Null until CreateChildControls runs, which is why OnPreRender checks it before touching
        /// the boxes.
        /// </summary>
        private TimeSelectorContainer container;
        private Type assemblyInfo;
        private Type localizationAssemblyInfo;

        #endregion

        #region Private classes

        ///<summary>
        /// A container control for <see cref="TimeSelector"/>.
        ///</summary>
        private class TimeSelectorContainer : Telerik.Cms.Web.UI.GenericContainer
        {
            /// <summary>
            /// Gets the configured Past Items control.
            /// </summary>
            public CheckBox PastItems
            {
                get
                {
                    // Looked up by id on every access rather than cached.
                    return this.GetControl<CheckBox>("pastItems", true);
                }
            }

            /// <summary>
            /// Gets the configured Current Items control.
            /// </summary>
            public CheckBox CurrentItems
            {
                get
                {
                    return this.GetControl<CheckBox>("currentItems", true);
                }
            }

            /// <summary>
            /// Gets the configured Future Items control.
            /// </summary>
            public CheckBox FutureItems
            {
                get
                {
                    return this.GetControl<CheckBox>("futureItems", true);
                }
            }
        }

        #endregion
    }
}
