// Draws an event's place on a map through the map service script (window.MapService) when it is
// on the page, or writes the position as text otherwise.
var Geomapping = {
	// Service numbers as the public view passes them, by name.
	serviceNames: { "1": "google", "2": "yahoo", "3": "liveSearch" },

	ServiceName: function (service) {
		var key = String(service);
		return this.serviceNames.hasOwnProperty(key) ? this.serviceNames[key] : service;
	},

	Draw: function (service, panelId, lat, lng, showPin, allowDragging, zoom) {
		var element = typeof panelId === "string" ? document.getElementById(panelId) : panelId;
		if (!element) {
			return;
		}
		if (window.MapService && typeof window.MapService.draw === "function") {
			window.MapService.draw(this.ServiceName(service), element, lat, lng, showPin, allowDragging, zoom);
		} else {
			while (element.firstChild) {
				element.removeChild(element.firstChild);
			}
			element.appendChild(document.createTextNode("Map: " + lat + ", " + lng));
		}
	}
};
