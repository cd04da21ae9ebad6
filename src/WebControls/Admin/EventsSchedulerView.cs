/*
 * Shows events in a month-view scheduler with a date-picker calendar beside it, bound through an
 * ObjectDataSource to the host's events manager. InitializeControls calls
 * CreateEventsSchedulerView, which fills the search list, builds the data source, applies
 * permissions and wires every handler. Scheduler navigation widens a from/to window and rebinds,
 * and dataSource_Selecting pushes that window into each select. Insert and edit forms redirect to
 * separate host views. Dragging an appointment saves its new start and end directly, after
 * checking the item's own Modify right. A search builds a filter and navigates to the list view.
 */
using System;
using System.Globalization;
using System.Configuration.Provider;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine;
using Telerik.Cms.Web.UI;
using Telerik.Security.Permissions;
using Telerik.Cms.Engine.ContentViewFiltering;
using Telerik.Cms.Engine.Security;
using Telerik.Web.UI.Calendar;
using Telerik.Web.UI;

namespace Telerik.Events.WebControls.Admin
{
	/// <summary>
	/// THost must be an EventsItemsView, and the events manager is reached through the host's own
	/// Host.
	/// </summary>
	public class EventsSchedulerView<THost> : ViewModeControl<THost>, IFilterableContentControl where THost : EventsItemsView
	{
		/// <summary>
		/// The same resource name serves as LayoutTemplateName and as the key in the WebSysTemplate
		/// attribute.
		/// </summary>
		public const string EventsSchedulerTemplateName = "Telerik.Events.Resources.ControlTemplates.Backend.EventsScheduler.ascx";
		private string layoutTemplatePath;
		private string filterExpression = String.Empty;
		/// <summary>
		/// from and to bound the events requested from the manager and cover the whole DateTime
		/// range until NavigationComplete narrows them.
		/// </summary>
		private DateTime from = DateTime.MinValue;
		private DateTime to = DateTime.MaxValue;
		private ContentFilterBuilder filterBuilder;
		/// <summary>
		/// AppointmentDelete sets this and dataSource_Deleted reads it during the same delete, so
		/// the success message can name the removed event.
		/// </summary>
		private string deleteEventTitle;

		#region Properties

		protected override string LayoutTemplateName
		{
			get { return EventsSchedulerTemplateName; }
		}

		[WebSysTemplate(EventsSchedulerTemplateName, "EventsSchedulerView_Template_Desc", "/Events/", false, "2009-01-28")]
		public override string LayoutTemplatePath
		{
			get { return layoutTemplatePath; }
			set { layoutTemplatePath = value; }
		}

		public virtual EventsManager EventsManager
		{
			get { return Host.Host.EventsManager; }
		}

		public virtual string ProviderName
		{
			get { return EventsManager.Provider.Name; }
		}

		public bool CanSearch
		{
			// Search is wired only when the template supplies all three search controls.
			get { return SearchButton != null && SearchWords != null && SearchFields != null; }
		}

		public virtual string FilterExpression
		{
			get { return filterExpression; }
			set { filterExpression = value; }
		}

		protected virtual ContentFilterBuilder FilterBuilder
		{
			get
			{
				// Created on first use and reused afterwards.
				if (filterBuilder == null)
				{
					filterBuilder = new ContentFilterBuilder(this);
				}

				return filterBuilder;
			}
		}
		#endregion

		protected virtual MessageControl MessageCtrl
		{
			get
			{
				// Each template-control property looks the control up again by ID in Container on
				// every access.
				return Container.GetControl<MessageControl>(
					"message1", true);
			}
		}

		protected virtual HyperLink CreateNewButton
		{
			get
			{
				return Container.GetControl<HyperLink>(
					"createNewButton", true);
			}
		}

		protected virtual ListControl SearchFields
		{
			get
			{
				return Container.GetControl<ListControl>(
					"searchField", true);
			}
		}

		protected virtual ITextControl SearchWords
		{
			get
			{
				return Container.GetControl<ITextControl>(
					"searchWords", true);
			}
		}

		protected virtual IButtonControl SearchButton
		{
			get
			{
				return Container.GetControl<IButtonControl>(
					"searchButton", true);
			}
		}

		protected virtual HyperLink ListViewCommand
		{
			get
			{
				return Container.GetControl<HyperLink>(
					"listViewCommand", true);
			}
		}

		protected virtual HyperLink SchedulerViewCommand
		{
			get
			{
				return Container.GetControl<HyperLink>(
					"schedulerViewCommand", true);
			}
		}

		protected virtual Telerik.Web.UI.RadCalendar EventsSchedulerDateSelector
		{
			get
			{
				return Container.GetControl<Telerik.Web.UI.RadCalendar>(
					"eventsSchedulerDateSelector", true);
			}
		}

		protected virtual Telerik.Web.UI.RadScheduler EventsScheduler
		{
			get
			{
				return Container.GetControl<Telerik.Web.UI.RadScheduler>(
					"eventsScheduler", true);
			}
		}

		protected override string AdditionalTemplateKey
		{
			get { return Host.EventsManager.Content.Provider.Name; }
		}

		#region Events

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// The script resource defines the client EventsScheduler object that the startup call
			// creates with this control's ClientID and the delete-confirmation text. That text is
			// used by the ConfirmEventDelete client handler set below.
			Page.ClientScript.RegisterClientScriptResource(
				GetType(),
				"Telerik.Events.Resources.EventsScheduler.js");
			Page.ClientScript.RegisterStartupScript(
				GetType(),
				"create",
				String.Format("EventsScheduler.Create(\"{0}\", \"{1}\");", ClientID, Resources.Messages.EventDeleteConfirmation),
				true);
		}
		#endregion

		#region Life Cycle

		protected override void InitializeControls(Control viewContainer)
		{
			base.InitializeControls(viewContainer);
			CreateEventsSchedulerView();
		}

		protected virtual void CreateEventsSchedulerView()
		{
			ListViewCommand.NavigateUrl = CreateRootViewCommand(typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemsList));

			if (CanSearch)
			{
				// Searchable meta keys are added only while the list is empty, so initialising
				// again does not duplicate the entries.
				if (SearchFields.Items.Count == 0)
				{
					foreach (IMetaInfo descriptor in EventsManager.Content.MetaKeys.Values)
					{
						if (descriptor.Searchable)
						{
							SearchFields.Items.Add(new ListItem(descriptor.Caption, descriptor.Key));
						}
					}
				}
				SearchButton.CommandName = "SearchFromScheduler";
				SearchButton.Command += button_Command;
			}

			EventsScheduler.SelectedView = SchedulerViewType.MonthView;

			// The data source is built in code on every initialisation. ObjectCreating hands it
			// the existing EventsManager, so TypeName only names the type whose GetEvents and
			// DeleteEvent methods are called.
			ObjectDataSource eventsDataSource = new ObjectDataSource();
			eventsDataSource.ID = "EventsDataSource";
			eventsDataSource.TypeName = "Telerik.Events.EventsManager";
			eventsDataSource.SelectMethod = "GetEvents";
			eventsDataSource.SelectParameters.Add("sortExpression", string.Empty);
			eventsDataSource.DeleteMethod = "DeleteEvent";
			// Every delete through the data source passes deleteContentItem as true.
			eventsDataSource.DeleteParameters.Add("deleteContentItem", TypeCode.Boolean, true.ToString());
			eventsDataSource.SelectParameters.Add("from", TypeCode.DateTime, from.ToString());
			eventsDataSource.SelectParameters.Add("to", TypeCode.DateTime, to.ToString());
			eventsDataSource.Deleted += dataSource_Deleted;
			eventsDataSource.ObjectCreating += eventsDataSource_ObjectCreating;
			eventsDataSource.Selecting += dataSource_Selecting;
			// The manager carries this control's filter into its GetEvents calls.
			EventsManager.FilterExpression = FilterExpression;

			// The data source must sit in the control tree before the scheduler can find it by
			// DataSourceID.
			Controls.Add(eventsDataSource);

			GlobalPermission permission = EventsManager.GetPermission();
			bool create = permission.CheckDemand(CrudRights.Create);
			// Create implies delete and modify here. For example, a user with only Create rights
			// gets all three at scheduler level, and AppointmentDataBound then narrows each
			// appointment to that item's own rights.
			bool delete = permission.CheckDemand(CrudRights.Delete) || create;
			bool modify = permission.CheckDemand(CrudRights.Modify) || create;

			CreateNewButton.NavigateUrl = CreateRootViewCommand(typeof(EventsControlPanel), typeof(EventsItemsView), typeof(EventsItemNew));
			CreateNewButton.Visible = create;

			// Each single date pick posts back so the scheduler can move to that date.
			EventsSchedulerDateSelector.AutoPostBack = true;
			EventsSchedulerDateSelector.EnableMultiSelect = false;
			EventsSchedulerDateSelector.SelectionChanged += EventsSchedulerDateSelector_SelectionChanged;
			EventsSchedulerDateSelector.DayRender += EventsSchedulerDateSelector_DayRender;

			EventsScheduler.DataSourceID = eventsDataSource.ID;
			// These names are properties of the objects GetEvents returns.
			EventsScheduler.DataKeyField = "ID";
			EventsScheduler.DataSubjectField = "EventTitle";
			EventsScheduler.DataStartField = "Start";
			EventsScheduler.DataEndField = "End";
			EventsScheduler.AllowDelete = delete;
			EventsScheduler.AllowInsert = create;
			EventsScheduler.AllowEdit = modify;
			// The built-in confirmation is turned off because the client handler
			// ConfirmEventDelete asks instead.
			EventsScheduler.DisplayDeleteConfirmation = false;
			EventsScheduler.OnClientAppointmentDeleting = "ConfirmEventDelete";
			EventsScheduler.FormCreating += EventsScheduler_FormCreating;
			EventsScheduler.AppointmentUpdate += EventsScheduler_AppointmentUpdate;
			EventsScheduler.AppointmentDelete += EventsScheduler_AppointmentDelete;
			EventsScheduler.AppointmentDataBound += EventsScheduler_AppointmentDataBound;
			EventsScheduler.NavigationComplete += EventsScheduler_NavigationComplete;
		}

		/// <summary>
		/// Cancel, CancelLeave and Leave are accepted but do nothing. Only SearchFromScheduler
		/// acts.
		/// </summary>
		protected virtual void button_Command(object sender, CommandEventArgs e)
		{
			string name = e.CommandName;
			switch (name)
			{
				case "Cancel":
				case "CancelLeave":
				case "Leave":
					break;
				case "SearchFromScheduler":
					// The filter is cleared before validation, so a missing field or empty search
					// text leaves no filter and no navigation.
					filterExpression = string.Empty;
					if (SearchFields != null && SearchWords != null)
					{
						if (string.IsNullOrEmpty(SearchFields.SelectedValue))
						{
							break;
						}

						if (string.IsNullOrEmpty(SearchWords.Text))
						{
							break;
						}

						// The search text is wrapped in double quotes, so the words annual meeting
						// are matched with Contains as the single phrase "annual meeting". The
						// statement is joined by intersection.
						FilterBuilder.AddFilter(
							new ContentFilterStatement(SearchFields.SelectedValue,
														"\"" + SearchWords.Text + "\"",
														Telerik.Cms.Engine.ContentViewFiltering.ContentFilter.Condition.Contains,
														Telerik.Cms.Engine.ContentViewFiltering.ContentFilter.JoinType.Intersection));

						// The list view receives FilterExpression after the builder has been given
						// the new statement.
						NavigateHostCommand<EventsItemsList>(FilterExpression);
					}
					break;
			}
		}
		#endregion

		#region Bind DataSource

		void eventsDataSource_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
		{
			e.ObjectInstance = EventsManager;
		}

		/// <summary>
		/// The parameters added at initialisation hold the values of from and to at that moment,
		/// MinValue and MaxValue on a first request. Their values are already merged into the input
		/// parameters when this runs, so those are replaced here on every select so that the range
		/// set by navigation is used.
		/// </summary>
		private void dataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
		{
			// These values come from the fields at the time of the select, after
			// NavigationComplete may have changed them.
			e.InputParameters["from"] = from;
			e.InputParameters["to"] = to;
		}

		private void dataSource_Deleted(object sender, ObjectDataSourceStatusEventArgs e)
		{
			// The title comes from deleteEventTitle, which AppointmentDelete stored before the
			// delete ran.
			MessageCtrl.Message = String.Format(Resources.Messages.EventDeleted_Success, deleteEventTitle);
			MessageCtrl.Mode = MessageMode.Info;
		}

		#endregion

		#region Scheduler Handlers

		private void EventsSchedulerDateSelector_SelectionChanged(object sender, Telerik.Web.UI.Calendar.SelectedDatesEventArgs e)
		{
			// Nothing changes when the selection is cleared.
			if (EventsSchedulerDateSelector.SelectedDates.Count > 0)
			{
				EventsScheduler.SelectedDate = EventsSchedulerDateSelector.SelectedDate;
			}
		}

		private void EventsSchedulerDateSelector_DayRender(object sender, Telerik.Web.UI.Calendar.DayRenderEventArgs e)
		{
			// Checks for events on current date
			DateTime date = e.Day.Date;
			// The range covers the whole day, from 00:00:00 to 23:59:59, and the manager is
			// queried once for each rendered day cell.
			DateTime fromDate = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
			DateTime toDate = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
			System.Collections.IList events = EventsManager.GetEvents(fromDate, toDate, String.Empty);

			bool containsEvents = events.Count > 0;

			// Days that have at least one event get the eventDate CSS class. Other days keep their
			// default style.
			if (containsEvents)
			{
				e.Cell.CssClass = "eventDate";
			}
		}

		private void EventsScheduler_NavigationComplete(object sender, Telerik.Web.UI.SchedulerNavigationCompleteEventArgs e)
		{
			// The window reaches three months past each edge of the visible range. For example, a
			// visible month from the first of one month to the first of the next gives a window
			// from three months before that start to three months after that end.
			from = EventsScheduler.VisibleRangeStart.AddMonths(-3);
			to = EventsScheduler.VisibleRangeEnd.AddMonths(3);
			// DataBind runs a new select, and dataSource_Selecting supplies the widened window to
			// it.
			EventsScheduler.DataBind();
		}

		private void EventsScheduler_FormCreating(object sender, Telerik.Web.UI.SchedulerFormCreatingEventArgs e)
		{
			// The scheduler's own forms are replaced by navigation. Insert opens EventsItemNew,
			// and edit opens EventsItemEdit for the event's content ID. The appointment ID is
			// parsed as a Guid.
			switch (e.Mode)
			{
				case SchedulerFormMode.AdvancedInsert:
				case SchedulerFormMode.Insert:
					NavigateHostCommand<EventsItemNew>();
					break;
				case SchedulerFormMode.AdvancedEdit:
				case SchedulerFormMode.Edit:
					IEvent eventToEdit = EventsManager.GetEvent(new Guid(e.Appointment.ID.ToString()));
					NavigateHostCommand<EventsItemEdit>(eventToEdit.ContentID.ToString());
					break;
			}
		}

		private void EventsScheduler_AppointmentUpdate(object sender, Telerik.Web.UI.AppointmentUpdateEventArgs e)
		{
			IEvent eventToSave = EventsManager.GetEvent(new Guid(e.Appointment.ID.ToString()));
			// Create rights allow editing at scheduler level, so the item's own Modify right is
			// demanded before its dates are saved.
			EventsManager.GetPermission(eventToSave.ContentItem, CrudRights.Modify).Demand();
			DateTime newStart, newEnd;
			// Start and end are rebuilt from their parts to whole-second precision. Milliseconds
			// are dropped and the new values have an unspecified Kind.
			newStart = new DateTime(e.ModifiedAppointment.Start.Year, e.ModifiedAppointment.Start.Month, e.ModifiedAppointment.Start.Day, e.ModifiedAppointment.Start.Hour, e.ModifiedAppointment.Start.Minute, e.ModifiedAppointment.Start.Second);
			newEnd = new DateTime(e.ModifiedAppointment.End.Year, e.ModifiedAppointment.End.Month, e.ModifiedAppointment.End.Day, e.ModifiedAppointment.End.Hour, e.ModifiedAppointment.End.Minute, e.ModifiedAppointment.End.Second);

			eventToSave.ContentItem.SetMetaData(EventsManager.EventStartField, newStart);
			eventToSave.ContentItem.SetMetaData(EventsManager.EventEndField, newEnd);

			EventsManager.Content.SaveContent(eventToSave.ContentItem);

			// The dates are already stored through SaveContent, and the data source has no
			// UpdateMethod, so the scheduler's own update is cancelled and the data is rebound
			// instead.
			e.Cancel = true;
			EventsScheduler.Rebind();

			MessageCtrl.Message = String.Format(Resources.Messages.EventRescheduled_Success, eventToSave.EventTitle);
			MessageCtrl.Mode = MessageMode.Info;
		}

		private void EventsScheduler_AppointmentDelete(object sender, Telerik.Web.UI.SchedulerCancelEventArgs e)
		{
			// The subject is captured before the demand. If the demand throws, the delete does not
			// go ahead.
			deleteEventTitle = e.Appointment.Subject;
			// The item's own Delete right is demanded, as create rights allow delete at scheduler
			// level.
			EventsManager.GetPermission(EventsManager.GetEvent(new Guid(e.Appointment.ID.ToString())).ContentItem, CrudRights.Delete).Demand();
		}

		private void EventsScheduler_AppointmentDataBound(object sender, Telerik.Web.UI.SchedulerEventArgs e)
		{
			// Each bound appointment gets that item's own Modify and Delete rights, which replace
			// the scheduler-wide flags for that appointment.
			IEvent eventToSchedule = EventsManager.GetEvent(new Guid(e.Appointment.ID.ToString()));
			GlobalPermission permissions = EventsManager.GetPermission(eventToSchedule.ContentItem);
			e.Appointment.AllowEdit = permissions.CheckDemand(CrudRights.Modify);
			e.Appointment.AllowDelete = permissions.CheckDemand(CrudRights.Delete);
		}
		#endregion
	}
}
