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
	<!-- #include file="Navigation.inc" -->
	<form id="form1" runat="server"></form>
</body>
</html>
