<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Comment</h2>
<p class="comment">
	<asp:Literal ID="commentText" runat="server" />
</p>
