<%@ Control Language="C#" %>
<%-- The site's layout of the old admin panel's command panel (OldAdmin.aspx): the provider selector and the links to its views. --%>
<asp:Panel ID="providersPanel" runat="server"><asp:DropDownList ID="providersList" runat="server" AutoPostBack="true" /></asp:Panel>
<ul class="viewCommands">
	<li><asp:LinkButton ID="contentViewButton" runat="server" Text="Events" /></li>
	<li><asp:LinkButton ID="categoriesView" runat="server" Text="Categories" /></li>
	<li><asp:LinkButton ID="tagsView" runat="server" Text="Tags" /></li>
	<li><asp:LinkButton ID="commentsLink" runat="server" Text="Comments" /></li>
	<li><asp:LinkButton ID="permissionViewButton" runat="server" Text="Permissions" /></li>
	<li><asp:LinkButton ID="geomappingSettingsView" runat="server" Text="Map settings" /></li>
</ul>
