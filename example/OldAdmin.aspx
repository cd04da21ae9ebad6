<%@ Page Language="C#" %>
<%-- The host's old admin page: it puts the events module's obsolete control panel in its form, with the site's list tabs and event fields. --%>
<script runat="server">
	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		Telerik.Events.WebControls.Admin.ControlPanel panel = new Telerik.Events.WebControls.Admin.ControlPanel();
		panel.ID = "panel";
		panel.ListTemplate = this.LoadTemplate("~/Templates/OldAdminList.ascx");
		panel.EditTemplate = this.LoadTemplate("~/Templates/OldAdminFields.ascx");
		this.form1.Controls.Add(panel);
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Events administration (old panel)</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<!-- #include file="Navigation.inc" -->
	<form id="form1" runat="server"></form>
</body>
</html>
