namespace Telerik.Events
{
	using System;

	/// <summary>
	/// Summary description for EventSchedulerActionEventArgs.
	/// </summary>
	public class EventSchedulerActionEventArgs : EventArgs
	{
		private Guid contentID;
		private DateTime eventStart;
		private DateTime eventEnd;
		/// <summary>
		/// Kept as the raw rule text; it is stored here and not parsed.
		/// </summary>
		private string recurringRule;


		/// <summary>
		/// Initializes a new instance of the <see cref="EventSchedulerActionEventArgs"/> class.
		/// </summary>
		/// <param name="contentID">The content ID.</param>
		/// <param name="eventStart">The event start.</param>
		/// <param name="eventEnd">The event end.</param>
		/// <param name="recurringRule">The event recurring rule.</param>
		public EventSchedulerActionEventArgs(Guid contentID, DateTime eventStart, DateTime eventEnd, string recurringRule)
		{
			// The values are stored as given; start is not checked against end.
			this.contentID = contentID;
			this.eventStart = eventStart;
			this.eventEnd = eventEnd;
			this.recurringRule = recurringRule;
		}

		/// <summary>
		/// Gets or sets the content ID.
		/// </summary>
		/// <value>The content ID of the event.</value>
		public Guid ContentID
		{
			get { return contentID; }
			// All properties are settable, so handlers can change the values the raiser reads
			// back.
			set { contentID = value; }
		}

		/// <summary>
		/// Gets or sets the event start DateTime.
		/// </summary>
		/// <value>The start of the event.</value>
		public DateTime EventStart
		{
			get { return eventStart; }
			set { eventStart = value; }
		}

		/// <summary>
		/// Gets or sets the event end DateTime.
		/// </summary>
		/// <value>The end of the event.</value>
		public DateTime EventEnd
		{
			get { return eventEnd; }
			set { eventEnd = value; }
		}

		/// <summary>
		/// Gets or sets the event recurring rule.
		/// </summary>
		/// <value>The event recurring rule.</value>
		public string RecurringRule
		{
			get { return recurringRule; }
			set { recurringRule = value; }
		}
	}
}
