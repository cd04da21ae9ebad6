// Client side of the map position editor of an event: choosing the map service, finding the
// position of the event's address and showing it on a preview map.
var GeomappingEditor = {
	created: false,
	clientId: null,
	chosenServiceId: null,
	geomappingPanelId: null,
	serviceDisabledPanelId: null,
	mapPreviewPanelId: null,
	latitudeId: null,
	longitudeId: null,
	streetId: null,
	cityId: null,
	countryId: null,
	stateId: null,
	invalidAddressMessage: "The address could not be found on the map.",

	// The arguments follow the order in which the server control passes them.
	Create: function (clientId, chosenServiceId, geomappingPanelId, serviceDisabledPanelId, mapPreviewPanelId,
		latitudeId, longitudeId, streetId, cityId, countryId, stateId, invalidAddressMessage) {
		this.clientId = clientId;
		this.chosenServiceId = chosenServiceId;
		this.geomappingPanelId = geomappingPanelId;
		this.serviceDisabledPanelId = serviceDisabledPanelId;
		this.mapPreviewPanelId = mapPreviewPanelId;
		this.latitudeId = latitudeId;
		this.longitudeId = longitudeId;
		this.streetId = streetId;
		this.cityId = cityId;
		this.countryId = countryId;
		this.stateId = stateId;
		if (invalidAddressMessage) {
			this.invalidAddressMessage = invalidAddressMessage;
		}
		this.created = true;
		// An event that already has a position shows it on the preview map.
		var lat = parseFloat(this.Value(this.latitudeId));
		var lng = parseFloat(this.Value(this.longitudeId));
		var panel = this.Element(this.geomappingPanelId);
		if (this.ChosenService() !== "" && !isNaN(lat) && !isNaN(lng) && panel && panel.style.display !== "none") {
			this.Preview(this.ChosenService(), lat, lng);
		}
	},

	// Shows the preview panel and draws the position on it.
	Preview: function (service, lat, lng) {
		this.Show(this.mapPreviewPanelId, true);
		if (typeof Geomapping !== "undefined") {
			Geomapping.Draw(service, this.mapPreviewPanelId, lat, lng, true, false, 13);
		}
	},

	Element: function (id) {
		return id ? document.getElementById(id) : null;
	},

	Show: function (id, visible) {
		var element = this.Element(id);
		if (element) {
			element.style.display = visible ? "" : "none";
		}
	},

	Value: function (id) {
		var element = this.Element(id);
		if (!element || element.value === undefined || element.value === null) {
			return "";
		}
		return String(element.value).replace(/^\s+|\s+$/g, "");
	},

	SetValue: function (id, value) {
		var element = this.Element(id);
		if (element) {
			element.value = value;
		}
	},

	ChosenService: function () {
		var service = this.Value(this.chosenServiceId);
		return service === "none" ? "" : service;
	},

	SelectNoService: function () {
		this.SetValue(this.chosenServiceId, "none");
		this.Show(this.geomappingPanelId, false);
		this.Show(this.serviceDisabledPanelId, false);
		this.Show(this.mapPreviewPanelId, false);
	},

	// enabled tells whether the service has its key and URL set up.
	SelectService: function (name, enabled) {
		this.SetValue(this.chosenServiceId, name);
		this.Show(this.geomappingPanelId, !!enabled);
		this.Show(this.serviceDisabledPanelId, !enabled);
		this.Show(this.mapPreviewPanelId, false);
	},

	// The address as one line: street, city, state (when the country has states shown), country.
	Address: function () {
		var parts = [];
		var country = this.Value(this.countryId);
		var values = [this.Value(this.streetId), this.Value(this.cityId)];
		if (country === "" || country === "USA") {
			values.push(this.Value(this.stateId));
		}
		values.push(country);
		for (var i = 0; i < values.length; i++) {
			if (values[i].length > 0) {
				parts.push(values[i]);
			}
		}
		return parts.join(", ");
	},

	// Finds the position of the address through the map service and writes it into the latitude
	// and longitude boxes; draws it on the preview map when showPreview is true.
	AcquireGeoPosition: function (showPreview) {
		var service = this.ChosenService();
		var address = this.Address();
		var editor = this;
		if (!this.created || service === "") {
			return false;
		}
		if (address === "") {
			alert(this.invalidAddressMessage);
			return false;
		}
		if (!window.MapService || typeof window.MapService.geocode !== "function") {
			return false;
		}
		window.MapService.geocode(service, address, function (lat, lng) {
			if (lat === null || lat === undefined || lng === null || lng === undefined) {
				alert(editor.invalidAddressMessage);
				return;
			}
			editor.SetValue(editor.latitudeId, String(lat));
			editor.SetValue(editor.longitudeId, String(lng));
			if (showPreview) {
				editor.Preview(service, lat, lng);
			}
		});
		return false;
	}
};

// The server control wires its radio buttons and link to these global names.
function SelectNoService() {
	GeomappingEditor.SelectNoService();
}

function SelectService(name, enabled) {
	GeomappingEditor.SelectService(name, enabled);
}

function AcquireGeoPosition(showPreview) {
	return GeomappingEditor.AcquireGeoPosition(showPreview);
}
