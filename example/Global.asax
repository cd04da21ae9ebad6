<%@ Application Language="C#" %>
<%-- The host's part: its modules page (".../Admin/Modules.aspx?module=events") opens the events module's panel, here Admin.aspx. --%>
<script runat="server">
	protected void Application_BeginRequest(object sender, EventArgs e)
	{
		if (Request.Path.EndsWith("/Admin/Modules.aspx", StringComparison.OrdinalIgnoreCase) && Request.QueryString["module"] == "events")
			Response.Redirect("~/Admin.aspx");
	}
</script>
