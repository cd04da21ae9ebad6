/*
 * Lists the events admin views: content, scheduler, geomapping settings and dialog.
 */
namespace Telerik.Events.WebControls.Admin
{
    public enum EventsDisplayMode
    {
        EventsContent,
        EventsScheduler,
        GeomappingSettings,
        GeomappingSettingsDialog
    }
}
