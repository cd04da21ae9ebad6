<%@ Control Language="C#" %>
<ul class="rssSettings">
	<li id="providerNameLi" runat="server">
		<asp:Label ID="eventsProviderLabel" runat="server" AssociatedControlID="eventsProvider" Text="Events provider" />
		<asp:DropDownList ID="eventsProvider" runat="server" />
	</li>
	<li>
		Events in the feed
		<div id="blogsListDib" runat="server">
			<ul id="eventsToChoose" runat="server">
				<li><asp:RadioButton ID="allEvents" runat="server" GroupName="eventsFilter" Checked="true" Text="All events" /></li>
				<li><asp:RadioButton ID="chooseCategories" runat="server" GroupName="eventsFilter" Text="Events of the chosen categories" /></li>
			</ul>
			<div id="eventsToChooseOptions" runat="server">
				<asp:CheckBoxList ID="categoriesList" runat="server" />
			</div>
		</div>
	</li>
	<li>
		<asp:Label ID="singleEventsUrlLabel" runat="server" AssociatedControlID="singleEventsUrl" Text="Page that shows a single event" />
		<asp:TextBox ID="singleEventsUrl" runat="server" />
		<asp:LinkButton ID="selectSingleEventsUrl" runat="server" Text="Select..." />
	</li>
	<li>
		<asp:Label ID="itemsCountLabel" runat="server" AssociatedControlID="itemsCount" Text="Number of events in the feed" />
		<asp:TextBox ID="itemsCount" runat="server" />
	</li>
	<li>
		<asp:Label ID="syndicationTypeLabel" runat="server" AssociatedControlID="syndicationType" Text="Each event shows" />
		<asp:DropDownList ID="syndicationType" runat="server" />
	</li>
	<li id="summaryLengthLi" runat="server">
		<asp:Label ID="summaryLengthLabel" runat="server" AssociatedControlID="summaryLength" Text="Summary length (words)" />
		<asp:TextBox ID="summaryLength" runat="server" />
	</li>
</ul>
