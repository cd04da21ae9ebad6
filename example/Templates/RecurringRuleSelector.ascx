<%@ Control Language="C#" %>
<%-- The site's layout of the recurring rule selector: a frequency and its pattern. --%>
<fieldset>
	<legend>Repeats</legend>
	<asp:RadioButton ID="hourlyFrequency" runat="server" GroupName="frequency" Text="Hourly" />
	<asp:RadioButton ID="dailyFrequency" runat="server" GroupName="frequency" Text="Daily" />
	<asp:RadioButton ID="weeklyFrequency" runat="server" GroupName="frequency" Text="Weekly" />
	<asp:RadioButton ID="monthlyFrequency" runat="server" GroupName="frequency" Text="Monthly" />
	<asp:RadioButton ID="yearlyFrequency" runat="server" GroupName="frequency" Text="Yearly" />
	<asp:Panel ID="hourlyPattern" runat="server">Every hour</asp:Panel>
	<asp:Panel ID="dailyPattern" runat="server">Every day</asp:Panel>
	<asp:Panel ID="weeklyPattern" runat="server">Every week on the event's weekday</asp:Panel>
	<asp:Panel ID="monthlyPattern" runat="server">Every month on the event's day</asp:Panel>
	<asp:Panel ID="yearlyPattern" runat="server">Every year on the event's date</asp:Panel>
</fieldset>
