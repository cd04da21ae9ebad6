// Keeps at least one of a time selector's three boxes (past, current, future events) ticked.
// TimeSelector.cs registers TimeSelector.Create(pastId, currentId, futureId) for each selector and
// sets each box's onclick to TimeSelected(this).
var TimeSelector = (function () {
	var groups = [];

	function groupOf(id) {
		for (var i = 0; i < groups.length; i++) {
			for (var j = 0; j < groups[i].length; j++) {
				if (groups[i][j] === id)
					return groups[i];
			}
		}
		return null;
	}

	return {
		Create: function (pastId, currentId, futureId) {
			if (!groupOf(pastId))
				groups.push([pastId, currentId, futureId]);
		},

		// Ticks the clicked box back if it was the last ticked box of its selector.
		TimeSelected: function (cb) {
			if (!cb || cb.checked)
				return;
			var group = groupOf(cb.id);
			if (!group)
				return;
			for (var i = 0; i < group.length; i++) {
				var box = document.getElementById(group[i]);
				if (box && box.checked)
					return;
			}
			cb.checked = true;
		}
	};
})();

function TimeSelected(cb) {
	TimeSelector.TimeSelected(cb);
}
