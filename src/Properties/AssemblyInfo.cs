using System.Reflection;
using System.Web.UI;

[assembly: AssemblyTitle("Telerik.Events")]
[assembly: AssemblyDescription("Calendar events module")]
[assembly: AssemblyVersion("1.0.0.0")]

[assembly: WebResource("Telerik.Events.Resources.EventsView.js", "text/javascript")]
[assembly: WebResource("Telerik.Events.Resources.Geomapping.js", "text/javascript")]
[assembly: WebResource("Telerik.Events.Resources.GeomappingEditor.js", "text/javascript")]
[assembly: WebResource("Telerik.Events.Resources.EventsScheduler.js", "text/javascript")]
[assembly: WebResource("Telerik.Events.Resources.TimeSelector.js", "text/javascript")]
[assembly: WebResource("Telerik.Events.Resources.Rss.js", "text/javascript")]
