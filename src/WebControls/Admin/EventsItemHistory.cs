/*
 * Shows the change history of one events item in the back end, rendered from an embedded template
 * whose resource name is registered through the attribute on LayoutTemplatePath, while the path
 * itself is stored by the base class. The four command methods give the base class the commands
 * behind its links: preview, edit and history each build a host view command that carries the
 * item's Guid as a string, and the list command carries no argument.
 */
#region Using directives

using System;
using Telerik.Cms.Engine.WebControls.Admin;

#endregion

namespace Telerik.Events.WebControls.Admin
{
    ///<summary>
    ///A class representing the Events item history view.
    ///</summary>
    public class EventsItemHistory : ContentItemHistory<EventsItemsView>
    {
        public const string EventsItemHistoryTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.EventsItemHistory.ascx";

        /// <summary>
        /// Gets or sets the path of the template that should be used for the rendering of the control.
        /// </summary>
        [Telerik.Cms.Common.WebSysTemplate(EventsItemHistoryTemplateName,
            "EventsItemHistory_Template_Desc",
            "/Events/",
            false,
            "2009-01-13")]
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
                return EventsItemHistoryTemplateName;
            }
        }

        protected override string GetPreviewCommand(Guid itemId)
        {
            return this.CreateHostViewCommand<EventsItemPreview>(itemId.ToString());
        }

        protected override string GetEditCommand(Guid itemId)
        {
            return this.CreateHostViewCommand<EventsItemEdit>(itemId.ToString());
        }

        protected override string GetHistoryCommand(Guid itemId)
        {
            // Targets this same view type, passing the given item's id.
            return this.CreateHostViewCommand<EventsItemHistory>(itemId.ToString());
        }

        protected override string GetListCommand()
        {
            return this.CreateHostViewCommand<EventsItemsList>();
        }
    }
}
