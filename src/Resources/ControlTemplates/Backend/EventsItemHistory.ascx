<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Versions</h2>
<asp:PlaceHolder ID="versionsList" runat="server" />
<p class="commands">
	<asp:HyperLink ID="previewLink" runat="server" Text="Preview" />
	|
	<asp:HyperLink ID="editLink" runat="server" Text="Edit" />
	|
	<asp:HyperLink ID="listLink" runat="server" Text="Back to the list" />
</p>
