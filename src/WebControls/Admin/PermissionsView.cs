#region Using directives

using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;

#endregion

namespace Telerik.Events.WebControls.Admin
{
    /// <summary>
    /// A class representing the Events permissions view.
    /// </summary>
    public class PermissionsView : PermissionsView<EventsControlPanel>
    {
        /// <summary>
        /// Contains an id for the associated embedded template
        /// </summary>
        public const string EventsPermissionsTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.PermissionsView.ascx";
        /// <summary>
        /// Chosen instead of the plain template when the provider allows workflow, so both embedded
        /// resources must exist.
        /// </summary>
        public const string EventsPermissionsWithWorkflowTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.PermissionsViewWorkflow.ascx"; 

        #region Properties

        protected override string LayoutTemplateName
        {
            get
            {
                // Evaluated on every read, so a provider whose workflow setting changes gets the
                // matching template without any cached choice.
                if (this.Host.Manager.Provider.AllowWorkflow)
                    return EventsPermissionsWithWorkflowTemplateName;
                else
                    return EventsPermissionsTemplateName;
            }
        }

        /// <summary>
        /// Gets or sets path to the template used for the rendering of the control.
        /// </summary>
        [Telerik.Cms.Common.WebSysTemplate(EventsPermissionsTemplateName,
            "PermissionsView_Template_Desc",
            "/Events/",
            false,
            @"2009-01-14")]
        public override string LayoutTemplatePath
        {
            // Backed by a private field rather than view state, so a value set in markup applies
            // only to the current request's instance.
            get
            {
                return this.layoutTemplatePath;
            }
            set
            {
                this.layoutTemplatePath = value;
            }
        }

        #endregion

        #region Privatee members (fields)

        private string layoutTemplatePath;

        #endregion
    }
}
