<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Edit comment</h2>
<ul>
	<li>
		<label>Author</label>
		<asp:TextBox ID="author" runat="server" Columns="40" />
	</li>
	<li>
		<label>Comment</label>
		<asp:TextBox ID="commentText" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
	</li>
</ul>
<p class="commands">
	<asp:Button ID="saveButton" runat="server" Text="Save" />
	<asp:HyperLink ID="cancelLink" runat="server" Text="Cancel" />
	|
	<asp:HyperLink ID="parentLink" runat="server" Text="Commented event" />
</p>
