<%@ Control Language="C#" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Cms" %>
<%-- The site's part of the old admin panel's list (OldAdmin.aspx): the tabs that switch to the calendar. --%>
<telerik:RadTabStrip ID="eventsTabStrip" runat="server" CssClass="tabs">
	<Tabs>
		<telerik:RadTab Text="List" Selected="true" />
		<telerik:RadTab Text="Calendar" />
	</Tabs>
</telerik:RadTabStrip>
