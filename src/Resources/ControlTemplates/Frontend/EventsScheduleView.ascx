<%@ Control Language="C#" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Cms" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:CssFileLink ID="CssFileLink1" runat="server" />
<telerik:RadScheduler ID="eventsSchedule" runat="server" CssClass="eventsSchedule">
	<AppointmentTemplate>
		<asp:HyperLink ID="eventDetailsLink" runat="server" />
	</AppointmentTemplate>
</telerik:RadScheduler>
