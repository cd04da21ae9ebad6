<%@ Page Language="C#" %>
<%-- The host's public comments: a visitor leaves a comment on the event that CntItem names. --%>
<script runat="server">
	private Telerik.Cms.Engine.ContentManager manager = new Telerik.Cms.Engine.ContentManager("Events");

	private Telerik.Cms.Engine.IContent Item
	{
		get
		{
			Guid id;
			return Guid.TryParse(Request.QueryString["CntItem"], out id) ? this.manager.GetContent(id) : null;
		}
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		var item = this.Item;
		this.commentForm.Visible = item != null && this.manager.Provider.AllowComments;
		this.back.Visible = item != null;
		if (item == null)
			this.Show("No such event.");
		else
		{
			this.title.Text = "Comment on " + Server.HtmlEncode(Convert.ToString(item.GetMetaData("Title")));
			this.back.NavigateUrl = "Default.aspx?CntProv=Events&CntItem=" + item.ID;
			if (!this.manager.Provider.AllowComments)
				this.Show("Comments are closed.");
		}
	}

	private void Show(string message)
	{
		this.result.Text = message;
		this.result.Visible = true;
	}

	protected void Post_Click(object sender, EventArgs e)
	{
		if (this.text.Text.Trim().Length == 0)
		{
			this.Show("Please write a comment.");
			return;
		}
		this.manager.Provider.SaveComment(new Telerik.Cms.Engine.Comment(this.Item.ID, this.author.Text.Trim(), this.text.Text.Trim()));
		this.Show("Thank you, your comment was posted.");
		this.text.Text = string.Empty;
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Comment</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<!-- #include file="Navigation.inc" -->
	<form id="form1" runat="server">
		<h2><asp:Literal ID="title" runat="server" Text="Comment" /></h2>
		<asp:Label ID="result" runat="server" CssClass="message" Visible="false" />
		<asp:Panel ID="commentForm" runat="server">
			<p><label>Your name</label> <asp:TextBox ID="author" runat="server" Columns="40" /></p>
			<p><label>Comment</label><br /><asp:TextBox ID="text" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></p>
			<p><asp:Button ID="post" runat="server" Text="Post" OnClick="Post_Click" /></p>
		</asp:Panel>
		<p><asp:HyperLink ID="back" runat="server" Text="Back to the event" /></p>
	</form>
</body>
</html>
