<%@ Control Language="C#" %>
<ul class="timeSelector">
	<li><asp:CheckBox ID="pastItems" runat="server" Text="Past events" /></li>
	<li><asp:CheckBox ID="currentItems" runat="server" Text="Current events" /></li>
	<li><asp:CheckBox ID="futureItems" runat="server" Text="Future events" /></li>
</ul>
