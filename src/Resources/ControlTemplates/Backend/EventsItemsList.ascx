<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<p class="viewCommands">
	<asp:HyperLink ID="listViewCommand" runat="server" Text="List view" />
	|
	<asp:HyperLink ID="schedulerViewCommand" runat="server" Text="Calendar view" />
</p>
<p class="createNew">
	<asp:HyperLink ID="createNewButton" runat="server"><asp:Literal ID="createNewButtonText" runat="server" Text="Create an event" /></asp:HyperLink>
</p>
<h2>Events</h2>
<asp:PlaceHolder ID="itemsList" runat="server" />
