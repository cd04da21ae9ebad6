<%@ Control Language="C#" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Cms" %>
<%@ Register TagPrefix="events" Namespace="Telerik.Events.WebControls.Admin" Assembly="Telerik.Events" %>
<%-- The site's fields of the old admin panel's event form (OldAdmin.aspx), one per meta field of the provider. --%>
<ul>
	<li><label>Title *</label> <asp:TextBox ID="Title" runat="server" Columns="60" /></li>
	<li><label>Starts</label> <telerik:RadDateTimePicker ID="Event_Start" runat="server" /></li>
	<li><label>Ends</label> <telerik:RadDateTimePicker ID="Event_End" runat="server" /></li>
	<li><label>Category</label> <asp:TextBox ID="Category" runat="server" Columns="40" /></li>
	<li><label>Street</label> <asp:TextBox ID="Street" runat="server" Columns="60" /></li>
	<li><label>City</label> <asp:TextBox ID="City" runat="server" Columns="40" /></li>
	<li>
		<label>Country</label>
		<asp:DropDownList ID="Country" runat="server">
			<asp:ListItem Value="" Text="-- choose --" />
			<asp:ListItem Value="USA" Text="USA" />
			<asp:ListItem Value="Canada" Text="Canada" />
			<asp:ListItem Value="Germany" Text="Germany" />
			<asp:ListItem Value="Bulgaria" Text="Bulgaria" />
		</asp:DropDownList>
		<label>State</label>
		<asp:DropDownList ID="StateField" runat="server">
			<asp:ListItem Value="" Text="" />
			<asp:ListItem Value="CA" Text="CA" />
			<asp:ListItem Value="NY" Text="NY" />
			<asp:ListItem Value="TX" Text="TX" />
		</asp:DropDownList>
	</li>
	<li><label>Map</label> <events:GeomappingEditor ID="GeomappingData" runat="server" /></li>
	<li><label>Publication date</label> <telerik:RadDatePicker ID="Publication_Date" runat="server" /></li>
	<li><label>Expiration date</label> <telerik:RadDatePicker ID="Expiration_Date" runat="server" /></li>
</ul>
