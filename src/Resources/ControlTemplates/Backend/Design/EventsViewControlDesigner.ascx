<%@ Control Language="C#" %>
<%@ Register TagPrefix="sel" Namespace="Telerik.Events.WebControls.Design.Selectors" Assembly="Telerik.Events" %>
<div class="eventsViewDesigner">
	<p><asp:HyperLink ID="lnkCreateAnEvent" runat="server" Text="Create an event" /></p>
	<h4>Events to show</h4>
	<sel:TimeSelector ID="timeSelector" runat="server" />
</div>
