#region Using directives

using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Cms.Common;
using Telerik.Framework.Web;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Common.Settings;
using Telerik.Cms.Engine.WebControls;

using Telerik.Cms.Engine.WebControls.Admin;

#endregion

namespace Telerik.Events.WebControls.Admin
{
    /// <summary>
    /// A class representing the Events tags control panel.
    /// </summary>
    public class TagsView : TagsView<EventsControlPanel>
    {
        /// <summary>
        /// Contains an id for the associated embedded template
        /// </summary>
        public const string EventsTagsTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.TagsView.ascx";

        #region Properties

        /// <summary>
        /// Embedded resource name used when LayoutTemplatePath is not set.
        /// </summary>
        protected override string LayoutTemplateName
        {
            get
            {
                return EventsTagsTemplateName;
            }
        }

        /// <summary>
        /// Gets or sets path to the template used for the rendering of the control.
        /// </summary>
        [Telerik.Cms.Common.WebSysTemplate(EventsTagsTemplateName,
            "TagsView_Template_Desc",
            "/Events/",
            false,
            @"2008-11-27")]
        public override string LayoutTemplatePath
        {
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

        #region Overridden methods

        /// <summary>
        /// Opening content from a tag moves to the events items view, passing the tag's filter
        /// expression.
        /// </summary>
        protected override void RedirectOnOpenContent(string filterExpr)
        {
            this.NavigateHostCommand<EventsItemsView>(filterExpr);
        }

        #endregion


        #region Privatee members (fields)

        /// <summary>
        /// Kept only for the current request; it is not persisted in view state.
        /// </summary>
        private string layoutTemplatePath;

        #endregion
    }
}
