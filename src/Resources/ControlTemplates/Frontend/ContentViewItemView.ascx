<%@ Control Language="C#" %>
<div class="event">
	<h3><asp:HyperLink ID="Title" runat="server" /></h3>
	<p class="eventDates">From <asp:Literal ID="Event_Start" runat="server" /> to <asp:Literal ID="Event_End" runat="server" /></p>
	<p class="eventAddress"><asp:Literal ID="Street" runat="server" />, <asp:Literal ID="City" runat="server" />, <asp:Literal ID="Country" runat="server" /></p>
	<asp:Panel ID="mapPanel" runat="server" CssClass="eventMap" />
</div>
