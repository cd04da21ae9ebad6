<%@ Page Language="C#" %>
<%-- The host's admin page: it puts the events module's control panel in its form. --%>
<script runat="server">
	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		this.form1.Controls.Add(new Telerik.Events.EventsModule().CreateControlPanel(this));
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Events administration</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<p><a href="Default.aspx">Public page</a> | <a href="Admin.aspx">Administration</a> | <a href="Designer.aspx">Page designer</a> | <a href="RssSettings.aspx">Feed settings</a> | <a href="Feed.aspx">Events feed</a> | <a href="Recurrence.aspx">Recurrence</a> | <a href="OldAdmin.aspx">Old administration</a></p>
	<form id="form1" runat="server"></form>
</body>
</html>
