<%@ Control Language="C#" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Cms" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<%-- The site's layout of the old admin panel's calendar (OldAdmin.aspx): tabs back to the list, a search, a day selector and the month. --%>
<telerik:RadTabStrip ID="eventsTabStrip" runat="server" CssClass="tabs">
	<Tabs>
		<telerik:RadTab Text="List" />
		<telerik:RadTab Text="Calendar" Selected="true" />
	</Tabs>
</telerik:RadTabStrip>
<h3><asp:Label ID="title" runat="server" Text="All events" /></h3>
<sfWeb:MessageControl ID="message1" runat="server" />
<p>
	<asp:LinkButton ID="createNewButton" runat="server" Text="Create an event" />
	|
	<label>Search in</label>
	<asp:DropDownList ID="searchField" runat="server" />
	<label>for</label>
	<asp:TextBox ID="searchWords" runat="server" Columns="30" />
	<asp:Button ID="searchButton" runat="server" Text="Search" />
</p>
<div style="float: left; margin-right: 1em;">
	<telerik:RadCalendar ID="eventsSchedulerDateSelector" runat="server" />
</div>
<div style="overflow: hidden;">
	<telerik:RadScheduler ID="eventsScheduler" runat="server" Width="100%" />
</div>
<div style="clear: both;"></div>
