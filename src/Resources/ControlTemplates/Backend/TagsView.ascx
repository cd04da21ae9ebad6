<%@ Control Language="C#" %>
<%@ Register TagPrefix="sfWeb" Namespace="Telerik.Cms.Web.UI" Assembly="Telerik.Cms" %>
<sfWeb:MessageControl ID="message1" runat="server" />
<h2>Tags</h2>
<p>Choose a tag to see the events that carry it.</p>
<asp:PlaceHolder ID="tagsList" runat="server" />
