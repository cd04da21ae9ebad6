using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.Cms.Data.Xml;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Events.Resources;
using Telerik.Framework.Web;
using Telerik.Security;
using Telerik.Web.UI;


namespace Telerik.Events.WebControls.Admin
{
    /// <summary>
    /// Create view: reuses all edit behaviour and only swaps the template and the page title.
    /// </summary>
    public class EventsItemNew : EventsItemEdit
    {
        public const string EventsItemNewTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.EventsItemNew.ascx";

        /// <summary>
        /// Gets or sets the layout template path. Has WebSysTemplate attribute associated with it to list in the Template Manager.
        /// </summary>
        /// <value>The layout template path.</value>
        [WebSysTemplate(EventsItemNewTemplateName, "EventsItemNew_Template_Desc", "/Events/", false, "2009-01-13")]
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

        /// <summary>
        /// Gets the name of the layout template.
        /// </summary>
        /// <value>The name of the layout template.</value>
        protected override string LayoutTemplateName
        {
            get
            {
                return EventsItemNewTemplateName;
            }
        }

        /// <summary>Gets or sets the title of the page.</summary>
        /// <value>The title.</value>
        public override string Title
        {
            // Always shows the fixed "new item" title; a value assigned through the setter is
            // stored on the base but not returned here.
            get
            {
                return Messages.NewItem;
            }
            set
            {
                base.Title = value;
            }
        }
    }
}
