<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<%-- The site's layout of the old admin panel's map settings (OldAdmin.aspx), as a page of its own or as a dialog from the event form. --%>
<sfWeb:MessageControl ID="message1" runat="server" />
<ul>
	<li><label>Google Maps API key</label> <asp:TextBox ID="googleMapsAPIKey" runat="server" Columns="60" /></li>
	<li><label>Google Maps API URL</label> <asp:TextBox ID="googleMapsAPIUrl" runat="server" Columns="60" /></li>
	<li><label>Yahoo! Maps API key</label> <asp:TextBox ID="yahooMapsAPIKey" runat="server" Columns="60" /></li>
	<li><label>Yahoo! Maps API URL</label> <asp:TextBox ID="yahooMapsAPIUrl" runat="server" Columns="60" /></li>
	<li><label>Live Search Maps API URL</label> <asp:TextBox ID="liveSearchMapsAPIUrl" runat="server" Columns="60" /></li>
</ul>
<p>
	<asp:Button ID="save" runat="server" Text="Save" />
	<asp:PlaceHolder ID="plhDialogCommands" runat="server">
		<asp:Button ID="cancelButton1" runat="server" Text="Back to the event" CausesValidation="false" />
	</asp:PlaceHolder>
</p>
