// Draws the map of an event into its panel. EventsView.cs registers one startup call per map:
// EventsView.Create(viewId, panelId, service, lat, lng, pin, drag, zoom), every argument a string.
var EventsView = (function () {
	// The integer values of the GeomappingServices enum and the service names they stand for.
	var services = { '1': 'google', '2': 'yahoo', '3': 'liveSearch' };

	// The names of the ZoomLevel enum and the zoom numbers handed to the map (higher is closer).
	var zoomLevels = { STREET_ZOOM: 15, CITY_ZOOM: 11, STATE_ZOOM: 7, COUNTRY_ZOOM: 4 };

	function toNumber(text) {
		return parseFloat(String(text).replace(',', '.'));
	}

	function onLoad(handler) {
		if (window.addEventListener)
			window.addEventListener('load', handler, false);
		else if (window.attachEvent)
			window.attachEvent('onload', handler);
	}

	function geomappingReady() {
		return typeof Geomapping !== 'undefined' && Geomapping && typeof Geomapping.Draw === 'function';
	}

	return {
		Services: services,
		ZoomLevels: zoomLevels,

		Create: function (viewId, panelId, service, lat, lng, pin, drag, zoom) {
			var serviceName = services[String(service)];
			var latitude = toNumber(lat);
			var longitude = toNumber(lng);
			if (!serviceName || isNaN(latitude) || isNaN(longitude))
				return;
			var zoomNumber = zoomLevels.hasOwnProperty(zoom) ? zoomLevels[zoom] : zoomLevels.STREET_ZOOM;
			var showPin = String(pin).toLowerCase() === 'true';
			var allowDragging = String(drag).toLowerCase() === 'true';

			var draw = function () {
				if (geomappingReady())
					Geomapping.Draw(serviceName, panelId, latitude, longitude, showPin, allowDragging, zoomNumber);
			};
			if (geomappingReady())
				draw();
			else
				onLoad(draw);
		}
	};
})();
