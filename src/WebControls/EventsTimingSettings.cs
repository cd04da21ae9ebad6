/*
 * Obsolete choice of all, upcoming or past events, replaced by three show properties.
 */
using System;

namespace Telerik.Events.WebControls
{
    [Obsolete("This enumeration is obsolete. Use ShowPastEvents, ShowCurrentEvents and ShowFutureEvents properties instead.")]
    public enum EventsTimingSettings
    {
        AllEvents,
        UpcomingEvents,
        PastEvents,
    }
}
