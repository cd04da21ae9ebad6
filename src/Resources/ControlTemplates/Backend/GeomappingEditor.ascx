<%@ Control Language="C#" %>
<div class="geomappingEditor">
	<p class="mapServices">
		<asp:RadioButton ID="rdbNoMapService" runat="server" GroupName="mapService" Text="No map" />
		<asp:RadioButton ID="rdbGoogleMaps" runat="server" GroupName="mapService" Text="Google Maps" />
		<asp:RadioButton ID="rdbYahooMaps" runat="server" GroupName="mapService" Text="Yahoo! Maps" />
		<asp:RadioButton ID="rdbLiveSearchMaps" runat="server" GroupName="mapService" Text="Live Search Maps" />
		<asp:HiddenField ID="hdnChosenMapService" runat="server" />
		<asp:LinkButton ID="geomappingSettingsButton" runat="server" Text="Map service settings" CausesValidation="false" />
	</p>
	<asp:Panel ID="pnlGeomappingServiceDisabled" runat="server" CssClass="mapServiceDisabled">
		<p>This map service is not set up yet: its API key or URL is missing. Open the map service settings to set them.</p>
	</asp:Panel>
	<asp:Panel ID="pnlGeomapping" runat="server" CssClass="mapPosition">
		<ul>
			<li>
				<label>Latitude</label>
				<asp:TextBox ID="geoLatitude" runat="server" Columns="12" />
			</li>
			<li>
				<label>Longitude</label>
				<asp:TextBox ID="geoLongitude" runat="server" Columns="12" />
			</li>
		</ul>
		<p>
			<asp:LinkButton ID="lnkAcquireGeoPosition" runat="server" Text="Find the position from the address" CausesValidation="false" />
		</p>
		<asp:Panel ID="pnlMapPreview" runat="server" CssClass="mapPreview" />
	</asp:Panel>
</div>
