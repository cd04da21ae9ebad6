<%@ Control Language="C#" %>
<ul class="rssViewSettings">
	<li id="EventsProviderLi" runat="server">Events provider: <asp:Literal ID="EventsProvider" runat="server" Mode="Encode" /></li>
	<li>Events in the feed: <asp:Literal ID="SelectedCategories" runat="server" Mode="Encode" /></li>
	<li>Page that shows a single event: <asp:Literal ID="SingleEventsUrl" runat="server" Mode="Encode" /></li>
	<li>Number of events in the feed: <asp:Literal ID="ItemCount" runat="server" Mode="Encode" /></li>
	<li>Each event shows: <asp:Literal ID="SyndicationType" runat="server" Mode="Encode" /></li>
	<li id="SummaryLengthLi" runat="server">Summary length (words): <asp:Literal ID="SummaryLength" runat="server" Mode="Encode" /></li>
</ul>
