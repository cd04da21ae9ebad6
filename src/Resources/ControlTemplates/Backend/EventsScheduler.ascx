<%@ Control Language="C#" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Cms" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<style type="text/css">
	.eventDate { font-weight: bold; background-color: #fde9a9; }
	.eventDate a { font-weight: bold; }
</style>
<sfWeb:MessageControl ID="message1" runat="server" />
<p class="viewCommands">
	<asp:HyperLink ID="listViewCommand" runat="server" Text="List view" />
	|
	<asp:HyperLink ID="schedulerViewCommand" runat="server" Text="Calendar view" />
</p>
<p class="createNew">
	<asp:HyperLink ID="createNewButton" runat="server" Text="Create an event" />
</p>
<p class="search">
	<label>Search in</label>
	<asp:DropDownList ID="searchField" runat="server" />
	<label>for</label>
	<asp:TextBox ID="searchWords" runat="server" Columns="30" />
	<asp:Button ID="searchButton" runat="server" Text="Search" />
</p>
<div class="schedulerDateSelector" style="float: left; margin-right: 1em;">
	<telerik:RadCalendar ID="eventsSchedulerDateSelector" runat="server" />
</div>
<div class="schedulerMonth" style="overflow: hidden;">
	<telerik:RadScheduler ID="eventsScheduler" runat="server" Width="100%" />
</div>
<div style="clear: both;"></div>
