<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2><asp:Literal ID="title" runat="server" /></h2>
<dl class="metaFields">
	<asp:PlaceHolder ID="metaFields" runat="server" />
</dl>
<div class="content">
	<asp:Literal ID="content" runat="server" />
</div>
<p class="commands">
	<asp:HyperLink ID="editLink" runat="server" Text="Edit" />
	|
	<asp:HyperLink ID="historyLink" runat="server" Text="History" />
	|
	<asp:HyperLink ID="listLink" runat="server" Text="Back to the list" />
</p>
