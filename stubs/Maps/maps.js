// Stand-in for the map services' scripts (outside servers), served on this machine: not the
// services' code. The module's scripts call window.MapService.draw and window.MapService.geocode;
// the example site's configuration points the three services' API URLs at this file, so a page
// may include it up to three times (one per service, e.g. maps.js?service=google&key=...).
(function () {
	if (window.MapService)
		return;

	// The places this stand-in knows, matched against the address in order (the more precise
	// first): the text a part of the address has to hold, and its latitude and longitude.
	var places = [
		["10 downing street", 51.503396, -0.127640],
		["1600 pennsylvania avenue", 38.897700, -77.036553],
		["1 main st", 39.801055, -89.643604],
		["springfield", 39.781721, -89.650148],
		["new york", 40.712776, -74.005974],
		["san francisco", 37.774929, -122.419416],
		["seattle", 47.606209, -122.332071],
		["chicago", 41.878113, -87.629799],
		["boston", 42.360082, -71.058880],
		["toronto", 43.653226, -79.383184],
		["london", 51.507351, -0.127758],
		["paris", 48.856614, 2.352222],
		["berlin", 52.520007, 13.404954],
		["sofia", 42.697708, 23.321868]
	];

	var titles = { google: "Google Maps", yahoo: "Yahoo! Maps", liveSearch: "Live Search Maps" };

	function box(text, css) {
		var div = document.createElement("div");
		div.style.cssText = css;
		div.appendChild(document.createTextNode(text));
		return div;
	}

	window.MapService = {
		places: places,

		// Draws a plain box for the service with the position at its centre (a pin when showPin).
		draw: function (service, element, lat, lng, showPin, allowDragging, zoom) {
			while (element.firstChild)
				element.removeChild(element.firstChild);
			var map = box("", "position:relative;width:100%;height:100%;min-height:120px;box-sizing:border-box;" +
				"border:1px solid #8a9;background:#e8f0e0;font:12px sans-serif;color:#333;overflow:hidden;");
			map.className = "mapStandIn";
			map.appendChild(box((titles[service] || service) + " (stand-in), zoom " + zoom + (allowDragging ? ", dragging on" : ""),
				"position:absolute;left:6px;top:4px;"));
			var position = Number(lat).toFixed(5) + ", " + Number(lng).toFixed(5);
			map.appendChild(box((showPin ? "\u25BC " : "") + position,
				"position:absolute;left:50%;top:50%;transform:translate(-50%,-100%);white-space:nowrap;" +
				(showPin ? "color:#c00;font-weight:bold;" : "")));
			element.appendChild(map);
			element.setAttribute("data-position", position);
		},

		// Answers the position of an address from the table above: callback(lat, lng), or
		// callback(null) when the address holds none of the known places. Answers later, as a
		// service over the network does.
		geocode: function (service, address, callback) {
			var text = String(address || "").toLowerCase();
			var found = null;
			for (var i = 0; i < places.length && !found; i++) {
				if (text.indexOf(places[i][0]) >= 0)
					found = places[i];
			}
			setTimeout(function () {
				if (found)
					callback(found[1], found[2]);
				else
					callback(null);
			}, 0);
		}
	};
})();
