<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<div id="divWorkArea" runat="server" class="workArea">
	<sfWeb:MessageControl ID="message1" runat="server" />
	<h2>Map services</h2>
	<ul>
		<li>
			<label>Google Maps API key</label>
			<asp:TextBox ID="googleMapsAPIKey" runat="server" Columns="60" />
		</li>
		<li>
			<label>Google Maps API URL</label>
			<asp:TextBox ID="googleMapsAPIUrl" runat="server" Columns="60" />
		</li>
		<li>
			<label>Yahoo! Maps API key</label>
			<asp:TextBox ID="yahooMapsAPIKey" runat="server" Columns="60" />
		</li>
		<li>
			<label>Yahoo! Maps API URL</label>
			<asp:TextBox ID="yahooMapsAPIUrl" runat="server" Columns="60" />
		</li>
		<li>
			<label>Live Search Maps API URL</label>
			<asp:TextBox ID="liveSearchMapsAPIUrl" runat="server" Columns="60" />
		</li>
	</ul>
	<p class="commands">
		<asp:Button ID="save" runat="server" Text="Save" />
		<asp:PlaceHolder ID="plhDialogCommands" runat="server">
			<asp:Button ID="cancelButton1" runat="server" Text="Back to the event" CausesValidation="false" />
		</asp:PlaceHolder>
	</p>
</div>
<div id="divFaq" runat="server" class="faq">
	<h3>About map services</h3>
	<p>An event can show its place on a map from one of these services. Each service needs the URL of its script; Google Maps and Yahoo! Maps also need an API key, which is added to the end of the URL (so the URL should end where the key goes, for example with "key=").</p>
	<p>A service whose key or URL is empty cannot be chosen for an event.</p>
</div>
