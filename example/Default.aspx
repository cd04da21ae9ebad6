<%@ Page Language="C#" %>
<%-- The host's public page: it puts the module's toolbox controls on the page by their control types. --%>
<script runat="server">
	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		foreach (Telerik.Web.IToolboxItem item in new Telerik.Events.EventsModule().Controls)
		{
			Control control = (Control)Activator.CreateInstance(item.ControlType);
			control.ID = item.ControlType.Name;
			// The settings that the designer page saved for this control, kept for the life of the application.
			string filter = (string)AppDomain.CurrentDomain.GetData(control.ID + ".FilterExpression");
			if (filter != null)
				((Telerik.Events.WebControls.EventsView)control).FilterExpression = filter;
			this.form1.Controls.Add(new LiteralControl("<h2>" + Server.HtmlEncode(item.DisplayName) + "</h2>"));
			this.form1.Controls.Add(control);
			// An event's details offer the host's public comments when the provider takes them.
			if (item.ControlType == typeof(Telerik.Events.WebControls.EventsView) && Request.QueryString["CntItem"] != null && new Telerik.Cms.Engine.ContentManager("Events").Provider.AllowComments)
				this.form1.Controls.Add(new HyperLink { ID = "commentLink", Text = "Leave a comment", NavigateUrl = "Comment.aspx?CntItem=" + Server.UrlEncode(Request.QueryString["CntItem"]) });
		}
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Events</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<!-- #include file="Navigation.inc" -->
	<form id="form1" runat="server"></form>
</body>
</html>
