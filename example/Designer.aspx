<%@ Page Language="C#" %>
<%-- The host's designer page: it opens the designer that the public page's EventsView names in its
     ControlDesigner attribute and keeps the view's changed settings for the life of the application,
     where Default.aspx reads them. --%>
<script runat="server">
	private const string FilterKey = "EventsView.FilterExpression";
	private Telerik.Events.WebControls.EventsView view;

	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		this.view = new Telerik.Events.WebControls.EventsView { ID = "EventsView" };
		string filter = (string)AppDomain.CurrentDomain.GetData(FilterKey);
		if (filter != null)
			this.view.FilterExpression = filter;
		var attribute = (Telerik.Framework.Web.Design.ControlDesignerAttribute)Attribute.GetCustomAttribute(typeof(Telerik.Events.WebControls.EventsView), typeof(Telerik.Framework.Web.Design.ControlDesignerAttribute));
		var designer = (Telerik.Cms.Engine.WebControls.Design.ContentViewDesignerBase)Activator.CreateInstance(Type.GetType(attribute.DesignerTypeName, true));
		designer.ID = "designer";
		designer.Component = this.view;
		designer.PropertyChanged += (s, a) => this.Save();
		this.form1.Controls.Add(designer);
		var apply = new Button { ID = "apply", Text = "Apply" };
		apply.Click += (s, a) => this.Save();
		this.form1.Controls.Add(apply);
	}

	private void Save()
	{
		AppDomain.CurrentDomain.SetData(FilterKey, this.view.FilterExpression);
		this.saved.Visible = true;
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Events list designer</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<!-- #include file="Navigation.inc" -->
	<h2>Events list</h2>
	<form id="form1" runat="server"></form>
	<p id="saved" runat="server" visible="false">Saved. <a href="Default.aspx">See the public page</a>.</p>
</body>
</html>
