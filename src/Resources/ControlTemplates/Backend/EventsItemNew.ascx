<%@ Control Language="C#" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Cms" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<%@ Register TagPrefix="events" Namespace="Telerik.Events.WebControls.Admin" Assembly="Telerik.Events" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<div class="eventForm">
	<fieldset>
		<legend>Event</legend>
		<ul>
			<li>
				<label>Title</label>
				<asp:TextBox ID="Title" runat="server" Columns="60" />
			</li>
			<li>
				<label>Starts</label>
				<telerik:RadDateTimePicker ID="Event_Start" runat="server" />
			</li>
			<li>
				<label>Ends</label>
				<telerik:RadDateTimePicker ID="Event_End" runat="server" />
			</li>
			<li>
				<label>Description</label>
				<asp:TextBox ID="content" runat="server" TextMode="MultiLine" Rows="8" Columns="60" />
			</li>
			<li>
				<label>Category</label>
				<asp:DropDownList ID="Category" runat="server" />
			</li>
			<li>
				<label>Tags (separated by commas)</label>
				<asp:TextBox ID="Tags" runat="server" Columns="60" />
			</li>
		</ul>
	</fieldset>
	<fieldset>
		<legend>Location</legend>
		<ul>
			<li>
				<label>Street</label>
				<asp:TextBox ID="Street" runat="server" Columns="60" />
			</li>
			<li>
				<label>City</label>
				<asp:TextBox ID="City" runat="server" Columns="40" />
			</li>
			<li>
				<label>Country</label>
				<asp:DropDownList ID="Country" runat="server">
					<asp:ListItem Value="" Text="-- choose --" />
					<asp:ListItem Value="USA" Text="USA" />
					<asp:ListItem Value="Canada" Text="Canada" />
					<asp:ListItem Value="Germany" Text="Germany" />
					<asp:ListItem Value="France" Text="France" />
					<asp:ListItem Value="United Kingdom" Text="United Kingdom" />
					<asp:ListItem Value="Bulgaria" Text="Bulgaria" />
				</asp:DropDownList>
			</li>
			<li id="liState" runat="server">
				<label>State</label>
				<asp:DropDownList ID="StateField" runat="server">
					<asp:ListItem Value="" Text="" />
					<asp:ListItem Value="CA" Text="CA" />
					<asp:ListItem Value="NY" Text="NY" />
					<asp:ListItem Value="TX" Text="TX" />
					<asp:ListItem Value="WA" Text="WA" />
					<asp:ListItem Value="IL" Text="IL" />
					<asp:ListItem Value="MA" Text="MA" />
				</asp:DropDownList>
			</li>
			<li>
				<label>Map</label>
				<events:GeomappingEditor ID="GeomappingData" runat="server" />
			</li>
		</ul>
	</fieldset>
	<fieldset>
		<legend>Publishing</legend>
		<ul>
			<li>
				<label>Publication date</label>
				<telerik:RadDatePicker ID="Publication_Date" runat="server" />
			</li>
			<li>
				<label>Expiration date</label>
				<telerik:RadDatePicker ID="Expiration_Date" runat="server" />
			</li>
			<li>
				<asp:CheckBox ID="draft" runat="server" Text="Save as draft" />
			</li>
		</ul>
	</fieldset>
	<p class="commands">
		<asp:Button ID="saveButton" runat="server" Text="Save" />
		<asp:HyperLink ID="cancelButton" runat="server" Text="Cancel" />
		|
		<asp:HyperLink ID="previewLink" runat="server" Text="Preview" />
		|
		<asp:HyperLink ID="historyLink" runat="server" Text="History" />
	</p>
</div>
