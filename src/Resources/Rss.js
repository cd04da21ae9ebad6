// Client side of the events feed settings (RssSettingsControl.cs): the summary-length row shows
// only for the "Summary" syndication type, and the categories box only when the feed is limited to
// chosen categories. The server gives that box the class RssBlogListAll when all events are fed.
(function () {
	var style = document.createElement('style');
	style.type = 'text/css';
	var rule = '.RssBlogListAll { display: none; }';
	if (style.styleSheet)
		style.styleSheet.cssText = rule;
	else
		style.appendChild(document.createTextNode(rule));
	(document.getElementsByTagName('head')[0] || document.documentElement).appendChild(style);
})();

// sel: the syndication type list; liId: the client ID of the summary-length row.
function showLengthFieldEvents(sel, liId) {
	var li = document.getElementById(liId);
	if (li && sel)
		li.style.display = sel.value === 'Summary' ? 'block' : 'none';
}

// The ID (and radio value) of the choice that limits the feed to chosen categories, and of the
// categories box; both sit in the same naming container, so their client IDs share a prefix.
var rssChooseCategoriesId = 'chooseCategories';
var rssAllEventsId = 'allEvents';
var rssCategoriesBoxId = 'eventsToChooseOptions';

function rssEndsWith(text, end) {
	text = String(text);
	return text.length >= end.length && text.substring(text.length - end.length) === end;
}

// divId: the client ID of the categories box; value: the clicked radio's value or server ID.
// When value names neither choice (e.g. the click came through a wrapping element), the state of
// the "chosen categories" radio decides.
function manageCheckboxesEvents(divId, value) {
	var div = document.getElementById(divId);
	if (!div)
		return;
	var choose;
	if (value && rssEndsWith(value, rssChooseCategoriesId))
		choose = true;
	else if (value && rssEndsWith(value, rssAllEventsId))
		choose = false;
	else {
		var radio = rssRadio(divId, rssChooseCategoriesId);
		choose = !!(radio && radio.checked);
	}
	div.className = div.className.replace(/(^|\s)RssBlogListAll(?=\s|$)/g, ' ').replace(/^\s+|\s+$/g, '');
	if (choose) {
		div.style.display = 'block';
	} else {
		div.className = div.className ? div.className + ' RssBlogListAll' : 'RssBlogListAll';
		div.style.display = 'none';
	}
}

function rssRadio(divId, id) {
	if (!rssEndsWith(divId, rssCategoriesBoxId))
		return null;
	return document.getElementById(divId.substring(0, divId.length - rssCategoriesBoxId.length) + id);
}

// Once the page has loaded, shows or hides the categories box after the checked radio; selectedId
// is the server ID of the radio that was checked when the page was made.
function setOnLoadEvents(divId, selectedId) {
	var apply = function () {
		var chosen = rssRadio(divId, rssChooseCategoriesId);
		var all = rssRadio(divId, rssAllEventsId);
		var value = selectedId;
		if (chosen && chosen.checked)
			value = rssChooseCategoriesId;
		else if (all && all.checked)
			value = rssAllEventsId;
		manageCheckboxesEvents(divId, value);
	};
	if (document.getElementById(divId))
		apply();
	else if (window.addEventListener)
		window.addEventListener('load', apply, false);
	else if (window.attachEvent)
		window.attachEvent('onload', apply);
}
