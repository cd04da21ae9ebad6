<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Comment</h2>
<p class="commentAuthor"><asp:Literal ID="author" runat="server" /></p>
<p class="comment">
	<asp:Literal ID="commentText" runat="server" />
</p>
<p class="commands">
	<asp:HyperLink ID="editLink" runat="server" Text="Edit" />
	|
	<asp:HyperLink ID="listLink" runat="server" Text="All comments" />
</p>
