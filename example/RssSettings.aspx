<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Telerik.Framework.Rss" %>
<%@ Import Namespace="Telerik.Rss" %>
<%-- The host's feed settings page: the module's settings control edits the feed's settings, kept for
     the life of the application (Feed.aspx reads them), and its view control shows the saved ones. --%>
<script runat="server">
	private const string Key = "RssFeed.Settings";
	private IRssSettingsControl settingsControl;

	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		RssProviderInfo info = new Telerik.Events.EventsModule().GetRssProviders()[0];
		var saved = (IDictionary<string, string>)AppDomain.CurrentDomain.GetData(Key);
		Control control = (Control)Activator.CreateInstance(Type.GetType(info.SettingsControlType, true));
		control.ID = "settings";
		this.settingsControl = (IRssSettingsControl)control;
		this.settingsControl.InitSettings(new Dictionary<string, string>(saved ?? info.Settings));
		this.settingsPlace.Controls.Add(control);
		if (saved != null)
		{
			Control view = (Control)Activator.CreateInstance(Type.GetType(info.ViewControlType, true));
			view.ID = "view";
			((IRssViewControl)view).InitializeSettings(new Dictionary<string, string>(saved));
			this.viewPlace.Controls.Add(view);
		}
	}

	protected void Save_Click(object sender, EventArgs e)
	{
		AppDomain.CurrentDomain.SetData(Key, new Dictionary<string, string>(this.settingsControl.SaveSettings()));
		this.Response.Redirect("RssSettings.aspx");
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Events feed settings</title><link rel="stylesheet" href="site.css" /></head>
<body>
	<!-- #include file="Navigation.inc" -->
	<form id="form1" runat="server">
		<asp:PlaceHolder ID="settingsPlace" runat="server" />
		<asp:Button ID="save" runat="server" Text="Save" OnClick="Save_Click" />
		<asp:PlaceHolder ID="viewPlace" runat="server" />
	</form>
</body>
</html>
