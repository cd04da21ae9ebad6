/*
 * Registers EventsView as a toolbox item whose display name and description come from the Messages
 * resources.
 */
using Telerik.Events.Resources;
using Telerik.Web;

namespace Telerik.Events.WebControls
{
    public class EventsViewToolboxItem :ToolboxItem
    {
        public EventsViewToolboxItem() : base(typeof(EventsView))
        {
            base.DisplayName = Messages.EventsView_DisplayName;
            base.Description= Messages.EventsView_Description;
        }
    }
}
