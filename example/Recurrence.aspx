<%@ Page Language="C#" %>
<%@ Register TagPrefix="events" Namespace="Telerik.Events.WebControls.Admin" Assembly="Telerik.Events" %>
<%-- A page of its own for the recurring rule selector: choose how an event recurs and see the rule. --%>
<script runat="server">
	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
			this.selector.Text = "FREQ=WEEKLY";
	}

	protected void Apply_Click(object sender, EventArgs e)
	{
		this.rule.Text = Server.HtmlEncode(this.selector.Text);
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Recurrence</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<!-- #include file="Navigation.inc" -->
	<form id="form1" runat="server">
		<events:RecurringRuleSelector ID="selector" runat="server" ProviderName="Events" />
		<asp:Button ID="apply" runat="server" Text="Apply" OnClick="Apply_Click" />
		<p>Rule: <asp:Literal ID="rule" runat="server" /></p>
	</form>
</body>
</html>
