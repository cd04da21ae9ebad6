<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Categories</h2>
<p class="newCategory">
	<label>New category</label>
	<asp:TextBox ID="categoryName" runat="server" Columns="40" />
	<asp:Button ID="addCategory" runat="server" Text="Add" />
</p>
<asp:PlaceHolder ID="categoriesList" runat="server" />
