// Client side of the events calendar view: asks before an event is deleted from the scheduler.
var EventsScheduler = {
	clientId: null,
	confirmText: null,
	defaultConfirmText: "Are you sure you want to delete this event?",

	// Called once the page has loaded, with the client ID of the view and the confirmation text.
	Create: function (clientId, confirmText) {
		this.clientId = clientId;
		this.confirmText = confirmText;
	},

	GetConfirmText: function () {
		return this.confirmText ? this.confirmText : this.defaultConfirmText;
	}
};

// The scheduler's handler before a delete: FN(schedulerElement, args). Cancels the delete when
// the user does not confirm it.
function ConfirmEventDelete(sender, args) {
	if (confirm(EventsScheduler.GetConfirmText())) {
		return true;
	}
	if (args && typeof args.set_cancel === "function") {
		args.set_cancel(true);
	}
	return false;
}
