<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Permissions</h2>
<p class="workflowNote">Events of this provider go through the approval workflow before they are published.</p>
<asp:PlaceHolder ID="permissionsList" runat="server" />
