/*
 * Read-only preview of a single event item, shown inside EventsItemsView. It names its embedded
 * layout template for the Template Manager and builds the host view commands that lead from the
 * preview to the item's edit, history and preview views, each given the item id as a string, and
 * back to the events list. The list command takes no id.
 */
using System;

using Telerik.Web.UI;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;

namespace Telerik.Events.WebControls.Admin
{
    public class EventsItemPreview : ContentItemPreview<EventsItemsView>
    {
        public const string EventsItemPreviewTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.EventsItemPreview.ascx";
        /// <summary>
        /// Gets or sets the layout template path. Has WebSysTemplate attribute associated with it to list in the Template Manager.
        /// </summary>
        /// <value>The layout template path.</value>
        [WebSysTemplate(EventsItemPreviewTemplateName, "EventsItemPreview_Template_Desc", "/Events/", false, "2009-01-14")]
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
        protected override string LayoutTemplateName
        {
            get
            {
                return EventsItemPreviewTemplateName;
            }
        }
        /// <summary>
        /// Each command targets a view registered in EventsItemsView.CreateViews, so these views
        /// must stay registered there.
        /// </summary>
        protected override string GetEditCommand(Guid itemId)
        {
            return CreateHostViewCommand<EventsItemEdit>(itemId.ToString());
        }
        protected override string GetHistoryCommand(Guid itemId)
        {
            return CreateHostViewCommand<EventsItemHistory>(itemId.ToString());
        }
        protected override string GetPreviewCommand(Guid itemId)
        {
            return CreateHostViewCommand<EventsItemPreview>(itemId.ToString());
        }
        protected override string GetListCommand()
        {
            return CreateHostViewCommand<EventsItemsList>();
        }
    }
}
