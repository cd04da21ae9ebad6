<%@ Control Language="C#" %>
<style type="text/css">
	/* The view writes the map's width and height inline (its MapWidth and MapHeight) and marks
	   panels that get a map with sf_registered; here the map is kept at least this large. */
	.eventMapLarge.sf_registered { min-width: 640px; min-height: 400px; }
</style>
<div class="event">
	<h3><asp:HyperLink ID="Title" runat="server" /></h3>
	<p class="eventDates">From <asp:Literal ID="Event_Start" runat="server" /> to <asp:Literal ID="Event_End" runat="server" /></p>
	<p class="eventAddress"><asp:Literal ID="Street" runat="server" />, <asp:Literal ID="City" runat="server" />, <asp:Literal ID="Country" runat="server" /></p>
	<div class="eventContent"><asp:Literal ID="content" runat="server" /></div>
	<asp:Panel ID="mapPanel" runat="server" CssClass="eventMap eventMapLarge" />
</div>
