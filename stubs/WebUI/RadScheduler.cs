// Stand-in for the Telerik.Web.UI scheduler control used by the host module: a small
// working replacement written for this project, not the real product. It draws a data-bound
// month grid of appointments and talks to the page through plain postback commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>Views the scheduler can be set to. Only the month grid is drawn.</summary>
	public enum SchedulerViewType
	{
		/// <summary>
		/// The Telerik enum also has further views, such as TimelineView and MultiDayView; only
		/// these three exist here, and none but the month grid is ever drawn.
		/// </summary>
		DayView,
		WeekView,
		MonthView
	}

	/// <summary>Kind of form requested through <see cref="RadScheduler.FormCreating"/>.</summary>
	public enum SchedulerFormMode
	{
		Hidden,
		Insert,
		Edit,
		AdvancedInsert,
		AdvancedEdit
	}

	/// <summary>Navigation done through the header links.</summary>
	public enum SchedulerNavigationCommand
	{
		NavigateToPreviousPeriod,
		NavigateToNextPeriod
	}

	/// <summary>One item shown by the scheduler.</summary>
	public class Appointment
	{
		/// <summary>Value of the data key field, as read from the data item.</summary>
		public object ID { get; set; }

		/// <summary>
		/// Only the key, subject, times, data item and rights are carried, whereas the Telerik
		/// Appointment also has members such as Description and RecurrenceRule; no recurrence field
		/// is read, so recurring items are never expanded.
		/// </summary>
		public string Subject { get; set; }

		public DateTime Start { get; set; }

		public DateTime End { get; set; }

		public object DataItem { get; set; }

		/// <summary>Per-item edit right; null falls back to <see cref="RadScheduler.AllowEdit"/>.</summary>
		public bool? AllowEdit { get; set; }

		/// <summary>Per-item delete right; null falls back to <see cref="RadScheduler.AllowDelete"/>.</summary>
		public bool? AllowDelete { get; set; }
	}

	/// <summary>Holds the controls of one appointment on one day of the grid.</summary>
	public class SchedulerAppointmentContainer : Control, INamingContainer, IDataItemContainer
	{
		public SchedulerAppointmentContainer(Appointment appointment, DateTime day, int index)
		{
			Appointment = appointment;
			Day = day;
			DataItemIndex = index;
		}

		public Appointment Appointment { get; private set; }

		/// <summary>Grid day this container is shown in.</summary>
		public DateTime Day { get; private set; }

		public object DataItem
		{
			get { return Appointment; }
		}

		public int DataItemIndex { get; private set; }

		public int DisplayIndex
		{
			get { return DataItemIndex; }
		}
	}

	public class SchedulerEventArgs : EventArgs
	{
		public SchedulerEventArgs(Appointment appointment)
		{
			Appointment = appointment;
		}

		public Appointment Appointment { get; private set; }
	}

	public class SchedulerCancelEventArgs : SchedulerEventArgs
	{
		public SchedulerCancelEventArgs(Appointment appointment)
			: base(appointment)
		{
		}

		public bool Cancel { get; set; }
	}

	public class SchedulerFormCreatingEventArgs : SchedulerCancelEventArgs
	{
		public SchedulerFormCreatingEventArgs(Appointment appointment, SchedulerFormMode mode)
			: base(appointment)
		{
			Mode = mode;
		}

		public SchedulerFormMode Mode { get; private set; }
	}

	public class AppointmentUpdateEventArgs : SchedulerCancelEventArgs
	{
		public AppointmentUpdateEventArgs(Appointment appointment, Appointment modifiedAppointment)
			: base(appointment)
		{
			ModifiedAppointment = modifiedAppointment;
		}

		/// <summary>Copy of the appointment carrying the new start and end.</summary>
		public Appointment ModifiedAppointment { get; private set; }
	}

	public class AppointmentCreatedEventArgs : SchedulerEventArgs
	{
		public AppointmentCreatedEventArgs(Appointment appointment, SchedulerAppointmentContainer container)
			: base(appointment)
		{
			Container = container;
		}

		public SchedulerAppointmentContainer Container { get; private set; }
	}

	public class SchedulerNavigationCompleteEventArgs : EventArgs
	{
		public SchedulerNavigationCompleteEventArgs(SchedulerNavigationCommand command)
		{
			Command = command;
		}

		public SchedulerNavigationCommand Command { get; private set; }
	}

	public delegate void AppointmentCreatedEventHandler(object sender, AppointmentCreatedEventArgs e);
	public delegate void AppointmentDataBoundEventHandler(object sender, SchedulerEventArgs e);
	public delegate void AppointmentDeleteEventHandler(object sender, SchedulerCancelEventArgs e);
	public delegate void AppointmentUpdateEventHandler(object sender, AppointmentUpdateEventArgs e);
	public delegate void SchedulerFormCreatingEventHandler(object sender, SchedulerFormCreatingEventArgs e);
	public delegate void SchedulerNavigationCompleteEventHandler(object sender, SchedulerNavigationCompleteEventArgs e);

	/// <summary>
	/// Data-bound month view of appointments. Postback commands (event argument of this control):
	/// "Prev", "Next", "Insert:yyyy-MM-dd", "Edit:id", "Delete:id" and
	/// "Move:id:startTicks:endTicks". Ids are the key values as text.
	/// </summary>
	[ParseChildren(true), PersistChildren(false)]
	public class RadScheduler : WebControl, INamingContainer, IPostBackEventHandler
	{
		private readonly List<Appointment> appointments = new List<Appointment>();
		private readonly Dictionary<DateTime, List<SchedulerAppointmentContainer>> dayContainers = new Dictionary<DateTime, List<SchedulerAppointmentContainer>>();
		private DateTime selectedDate = DateTime.Today;
		private bool bound;

		public RadScheduler()
			: base(HtmlTextWriterTag.Table)
		{
			// The Telerik scheduler starts in DayView by default; here the default is MonthView,
			// the one layout drawn.
			SelectedView = SchedulerViewType.MonthView;
			AllowEdit = true;
			AllowDelete = true;
			AllowInsert = true;
			DisplayDeleteConfirmation = true;
		}

		#region Properties

		/// <summary>ID of an IDataSource control found through the naming containers.</summary>
		public string DataSourceID { get; set; }

		public string DataKeyField { get; set; }

		public string DataSubjectField { get; set; }

		public string DataStartField { get; set; }

		public string DataEndField { get; set; }

		/// <summary>Requested view; the stand-in always draws a month.</summary>
		public SchedulerViewType SelectedView { get; set; }

		public bool AllowEdit { get; set; }

		public bool AllowDelete { get; set; }

		public bool AllowInsert { get; set; }

		/// <summary>Asks with confirm() before delete when no client handler is set.</summary>
		public bool DisplayDeleteConfirmation { get; set; }

		/// <summary>
		/// Name of a client function called before a delete posts back, as
		/// FN(schedulerElement, args). args has set_cancel(bool), get_cancel() and
		/// get_appointment(), which returns an object with get_id() and get_subject().
		/// The postback happens unless args.set_cancel(true) was called or FN returned false.
		/// </summary>
		public string OnClientAppointmentDeleting { get; set; }

		/// <summary>Instantiated into each appointment's container.</summary>
		[Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(SchedulerAppointmentContainer))]
		public ITemplate AppointmentTemplate { get; set; }

		/// <summary>Day whose month is shown. Kept in control state.</summary>
		public DateTime SelectedDate
		{
			get { return selectedDate; }
			set
			{
				if (value.Date != selectedDate)
				{
					selectedDate = value.Date;
					bound = false;
				}
			}
		}

		/// <summary>First day shown in the six-week grid.</summary>
		public DateTime VisibleRangeStart
		{
			get
			{
				DateTime first = new DateTime(selectedDate.Year, selectedDate.Month, 1);
				int offset = ((int)first.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
				return first.AddDays(-offset);
			}
		}

		/// <summary>End of the grid (exclusive): midnight after the last shown day.</summary>
		public DateTime VisibleRangeEnd
		{
			get { return VisibleRangeStart.AddDays(42); }
		}

		/// <summary>All appointments read at the last binding.</summary>
		public List<Appointment> Appointments
		{
			get { return appointments; }
		}

		#endregion

		#region Events

		public event AppointmentCreatedEventHandler AppointmentCreated;

		public event AppointmentDataBoundEventHandler AppointmentDataBound;

		public event SchedulerFormCreatingEventHandler FormCreating;

		public event AppointmentUpdateEventHandler AppointmentUpdate;

		public event AppointmentDeleteEventHandler AppointmentDelete;

		public event SchedulerNavigationCompleteEventHandler NavigationComplete;

		#endregion

		#region Binding

		/// <summary>Reads the appointments from the data source and rebuilds the grid.</summary>
		public override void DataBind()
		{
			OnDataBinding(EventArgs.Empty);
			appointments.Clear();
			IDataSource dataSource = FindDataSource();
			if (dataSource != null)
			{
				ObjectDataSource objectDataSource = dataSource as ObjectDataSource;
				if (objectDataSource != null && !enumParametersHooked)
				{
					// The source is built anew on every request, so its parameters are not kept in
					// view state (Mono would bring back parameters replaced at select time without
					// their names).
					objectDataSource.EnableViewState = false;
					objectDataSource.Selecting += ConvertEnumParameters;
					enumParametersHooked = true;
				}
				dataSource.GetView(String.Empty).Select(new DataSourceSelectArguments(), ReadData);
			}
			CreateContainers();
			bound = true;
		}

		private bool enumParametersHooked;

		/// <summary>
		/// Turns a select parameter's text into the enum value that the select method takes
		/// (Mono's ObjectDataSource converts enum parameters as numbers only).
		/// </summary>
		private static void ConvertEnumParameters(object sender, ObjectDataSourceSelectingEventArgs e)
		{
			ObjectDataSourceView view = (ObjectDataSourceView)sender;
			Type type = System.Web.Compilation.BuildManager.GetType(view.TypeName, false);
			if (type == null)
				return;
			foreach (System.Reflection.MethodInfo method in type.GetMethods())
			{
				if (method.Name != view.SelectMethod || method.GetParameters().Length != e.InputParameters.Count)
					continue;
				foreach (System.Reflection.ParameterInfo parameter in method.GetParameters())
				{
					string text = e.InputParameters.Contains(parameter.Name) ? e.InputParameters[parameter.Name] as string : null;
					if (parameter.ParameterType.IsEnum && text != null && Enum.IsDefined(parameter.ParameterType, text))
						e.InputParameters[parameter.Name] = Enum.Parse(parameter.ParameterType, text);
				}
			}
		}

		/// <summary>Binds again, e.g. after the data changed.</summary>
		public void Rebind()
		{
			DataBind();
		}

		private void EnsureBound()
		{
			if (!bound)
				DataBind();
		}

		private void ReadData(IEnumerable data)
		{
			if (data == null)
				return;

			foreach (object item in data)
			{
				Appointment appointment = new Appointment();
				appointment.DataItem = item;
				appointment.ID = GetField(item, DataKeyField);
				appointment.Subject = Convert.ToString(GetField(item, DataSubjectField), CultureInfo.CurrentCulture);
				object start = GetField(item, DataStartField);
				object end = GetField(item, DataEndField);
				appointment.Start = start == null ? DateTime.MinValue : Convert.ToDateTime(start, CultureInfo.CurrentCulture);
				appointment.End = end == null ? appointment.Start : Convert.ToDateTime(end, CultureInfo.CurrentCulture);
				if (appointment.End < appointment.Start)
					appointment.End = appointment.Start;

				appointments.Add(appointment);
				if (AppointmentDataBound != null)
					AppointmentDataBound(this, new SchedulerEventArgs(appointment));
			}
			appointments.Sort((x, y) => x.Start.CompareTo(y.Start));
		}

		private static object GetField(object item, string field)
		{
			if (String.IsNullOrEmpty(field))
				return null;
			object value = DataBinder.Eval(item, field);
			return value == DBNull.Value ? null : value;
		}

		private IDataSource FindDataSource()
		{
			if (String.IsNullOrEmpty(DataSourceID))
				return null;

			for (Control naming = NamingContainer; naming != null; naming = naming.NamingContainer)
			{
				IDataSource dataSource = naming.FindControl(DataSourceID) as IDataSource;
				if (dataSource != null)
					return dataSource;
			}
			throw new HttpException(String.Format(CultureInfo.InvariantCulture,
				"The data source '{0}' of scheduler '{1}' was not found.", DataSourceID, ID));
		}

		/// <summary>Creates one container per appointment and shown day it covers.</summary>
		private void CreateContainers()
		{
			Controls.Clear();
			dayContainers.Clear();
			DateTime gridStart = VisibleRangeStart;
			DateTime gridEnd = VisibleRangeEnd;
			int index = 0;

			foreach (Appointment appointment in appointments)
			{
				DateTime lastDay = appointment.End > appointment.Start ? appointment.End.AddTicks(-1).Date : appointment.Start.Date;
				DateTime day = appointment.Start.Date < gridStart ? gridStart : appointment.Start.Date;

				for (; day <= lastDay && day < gridEnd; day = day.AddDays(1))
				{
					SchedulerAppointmentContainer container = new SchedulerAppointmentContainer(appointment, day, index);
					container.ID = "a" + index.ToString(CultureInfo.InvariantCulture);
					container.EnableViewState = false;
					index++;

					if (AppointmentTemplate != null)
						AppointmentTemplate.InstantiateIn(container);
					else
						container.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(appointment.Subject)));

					Controls.Add(container);
					container.DataBind();

					List<SchedulerAppointmentContainer> list;
					if (!dayContainers.TryGetValue(day, out list))
					{
						list = new List<SchedulerAppointmentContainer>();
						dayContainers.Add(day, list);
					}
					list.Add(container);

					if (AppointmentCreated != null)
						AppointmentCreated(this, new AppointmentCreatedEventArgs(appointment, container));
				}
			}
		}

		#endregion

		#region Life cycle and state

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null)
				Page.RegisterRequiresControlState(this);
		}

		protected override void LoadControlState(object savedState)
		{
			if (savedState is DateTime)
				selectedDate = (DateTime)savedState;
		}

		protected override object SaveControlState()
		{
			return selectedDate;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			EnsureBound();
			if (Page != null)
				Page.ClientScript.GetPostBackEventReference(this, String.Empty);
		}

		#endregion

		#region Postback commands

		public void RaisePostBackEvent(string eventArgument)
		{
			if (String.IsNullOrEmpty(eventArgument))
				return;

			int colon = eventArgument.IndexOf(':');
			string command = colon < 0 ? eventArgument : eventArgument.Substring(0, colon);
			string rest = colon < 0 ? String.Empty : eventArgument.Substring(colon + 1);

			// Move may come from client script with any times, so only the others are
			// validated; rights are checked below for all of them.
			if (command != "Move")
				Page.ClientScript.ValidateEvent(UniqueID, eventArgument);

			switch (command)
			{
				case "Prev":
					Navigate(-1, SchedulerNavigationCommand.NavigateToPreviousPeriod);
					break;
				case "Next":
					Navigate(1, SchedulerNavigationCommand.NavigateToNextPeriod);
					break;
				case "Insert":
					if (AllowInsert)
					{
						DateTime day = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture);
						Appointment newAppointment = new Appointment();
						newAppointment.Start = day;
						newAppointment.End = day.AddDays(1);
						OnFormCreating(new SchedulerFormCreatingEventArgs(newAppointment, SchedulerFormMode.Insert));
					}
					break;
				case "Edit":
					Appointment toEdit = FindAppointment(rest);
					if (toEdit != null && CanEdit(toEdit))
						OnFormCreating(new SchedulerFormCreatingEventArgs(toEdit, SchedulerFormMode.Edit));
					break;
				case "Delete":
					Appointment toDelete = FindAppointment(rest);
					if (toDelete != null && CanDelete(toDelete))
						Delete(toDelete);
					break;
				case "Move":
					int end = rest.LastIndexOf(':');
					int start = end > 0 ? rest.LastIndexOf(':', end - 1) : -1;
					if (start < 0)
						break;
					Appointment toMove = FindAppointment(rest.Substring(0, start));
					if (toMove != null && CanEdit(toMove))
					{
						Move(toMove,
							new DateTime(Int64.Parse(rest.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture)),
							new DateTime(Int64.Parse(rest.Substring(end + 1), CultureInfo.InvariantCulture)));
					}
					break;
			}
		}

		private void Navigate(int months, SchedulerNavigationCommand command)
		{
			SelectedDate = selectedDate.AddMonths(months);
			bound = false;
			if (NavigationComplete != null)
				NavigationComplete(this, new SchedulerNavigationCompleteEventArgs(command));
		}

		private void OnFormCreating(SchedulerFormCreatingEventArgs e)
		{
			// There is no built-in form; handlers open their own pages.
			if (FormCreating != null)
				FormCreating(this, e);
		}

		private void Delete(Appointment appointment)
		{
			SchedulerCancelEventArgs e = new SchedulerCancelEventArgs(appointment);
			if (AppointmentDelete != null)
				AppointmentDelete(this, e);
			if (e.Cancel)
				return;

			DataSourceView view = GetDataSourceView();
			if (view != null && view.CanDelete)
				view.Delete(GetKeys(appointment), new OrderedDictionary(), OperationDone);
			bound = false;
		}

		private void Move(Appointment appointment, DateTime start, DateTime end)
		{
			Appointment modified = new Appointment();
			modified.ID = appointment.ID;
			modified.Subject = appointment.Subject;
			modified.DataItem = appointment.DataItem;
			modified.AllowEdit = appointment.AllowEdit;
			modified.AllowDelete = appointment.AllowDelete;
			modified.Start = start;
			modified.End = end < start ? start : end;

			AppointmentUpdateEventArgs e = new AppointmentUpdateEventArgs(appointment, modified);
			if (AppointmentUpdate != null)
				AppointmentUpdate(this, e);
			if (e.Cancel)
				return;

			DataSourceView view = GetDataSourceView();
			if (view != null && view.CanUpdate)
			{
				OrderedDictionary values = new OrderedDictionary();
				values[DataStartField] = modified.Start;
				values[DataEndField] = modified.End;
				view.Update(GetKeys(appointment), values, new OrderedDictionary(), OperationDone);
			}
			bound = false;
		}

		private DataSourceView GetDataSourceView()
		{
			IDataSource dataSource = FindDataSource();
			return dataSource == null ? null : dataSource.GetView(String.Empty);
		}

		private IOrderedDictionary GetKeys(Appointment appointment)
		{
			OrderedDictionary keys = new OrderedDictionary();
			keys[DataKeyField] = appointment.ID;
			return keys;
		}

		private static bool OperationDone(int affectedRecords, Exception ex)
		{
			// false lets an exception from the data source propagate.
			return false;
		}

		private Appointment FindAppointment(string id)
		{
			EnsureBound();
			foreach (Appointment appointment in appointments)
			{
				if (KeyText(appointment) == id)
					return appointment;
			}
			return null;
		}

		private static string KeyText(Appointment appointment)
		{
			return Convert.ToString(appointment.ID, CultureInfo.InvariantCulture);
		}

		private bool CanEdit(Appointment appointment)
		{
			return AllowEdit && appointment.AllowEdit != false;
		}

		private bool CanDelete(Appointment appointment)
		{
			return AllowDelete && appointment.AllowDelete != false;
		}

		#endregion

		#region Rendering

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			writer.AddStyleAttribute("border-collapse", "collapse");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			DateTime gridStart = VisibleRangeStart;
			DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;

			// Header: previous link, month title, next link.
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "rsHeader");
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "7");
			writer.RenderBeginTag(HtmlTextWriterTag.Th);
			RenderCommandLink(writer, "Prev", "\u00ab", "rsPrev", null);
			writer.Write(" ");
			writer.Write(HttpUtility.HtmlEncode(selectedDate.ToString("MMMM yyyy", CultureInfo.CurrentCulture)));
			writer.Write(" ");
			RenderCommandLink(writer, "Next", "\u00bb", "rsNext", null);
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Class, "rsDayNames");
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			for (int i = 0; i < 7; i++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Th);
				writer.Write(HttpUtility.HtmlEncode(format.AbbreviatedDayNames[(int)gridStart.AddDays(i).DayOfWeek]));
				writer.RenderEndTag();
			}
			writer.RenderEndTag();

			for (int week = 0; week < 6; week++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int i = 0; i < 7; i++)
					RenderDay(writer, gridStart.AddDays(week * 7 + i));
				writer.RenderEndTag();
			}
		}

		private void RenderDay(HtmlTextWriter writer, DateTime day)
		{
			string cssClass = day.Month == selectedDate.Month ? "rsDay" : "rsDay rsOtherMonth";
			if (day == DateTime.Today)
				cssClass += " rsToday";
			writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "14%");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);

			writer.AddAttribute(HtmlTextWriterAttribute.Class, "rsDate");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			string dayText = day.Day.ToString(CultureInfo.CurrentCulture);
			if (AllowInsert)
				RenderCommandLink(writer, "Insert:" + day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), dayText, "rsInsert", null);
			else
				writer.Write(dayText);
			writer.RenderEndTag();

			List<SchedulerAppointmentContainer> containers;
			if (dayContainers.TryGetValue(day, out containers))
			{
				foreach (SchedulerAppointmentContainer container in containers)
					RenderAppointment(writer, container);
			}

			writer.RenderEndTag();
		}

		private void RenderAppointment(HtmlTextWriter writer, SchedulerAppointmentContainer container)
		{
			Appointment appointment = container.Appointment;
			string id = KeyText(appointment);

			writer.AddAttribute(HtmlTextWriterAttribute.Class, "rsApt");
			writer.AddAttribute(HtmlTextWriterAttribute.Title, appointment.Subject ?? String.Empty);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			container.RenderControl(writer);

			if (CanEdit(appointment))
			{
				TimeSpan day = TimeSpan.FromDays(1);
				writer.Write(" ");
				// Moving works only through these arrow links, which post back a shift of exactly
				// one day, whereas the Telerik scheduler moves appointments by drag and drop to
				// any slot.
				RenderCommandLink(writer, MoveArgument(id, appointment.Start - day, appointment.End - day), "\u2190", "rsMovePrev", null);
				RenderCommandLink(writer, MoveArgument(id, appointment.Start + day, appointment.End + day), "\u2192", "rsMoveNext", null);
				RenderCommandLink(writer, "Edit:" + id, "\u270e", "rsEdit", null);
			}
			if (CanDelete(appointment))
			{
				writer.Write(" ");
				RenderCommandLink(writer, "Delete:" + id, "\u00d7", "rsDelete", DeleteGuard(appointment, id));
			}

			writer.RenderEndTag();
		}

		private static string MoveArgument(string id, DateTime start, DateTime end)
		{
			return "Move:" + id + ":" + start.Ticks.ToString(CultureInfo.InvariantCulture) + ":" + end.Ticks.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>onclick script returning false when the delete must not post back.</summary>
		private string DeleteGuard(Appointment appointment, string id)
		{
			if (!String.IsNullOrEmpty(OnClientAppointmentDeleting))
			{
				// The handler gets the scheduler's DOM element and a small hand-built args object,
				// whereas the Telerik scheduler passes its client-side component object and full
				// event args; unlike there, a handler returning false also stops the delete here.
				return "var a={c:false,set_cancel:function(v){this.c=v;},get_cancel:function(){return this.c;}," +
					"get_appointment:function(){return {get_id:function(){return '" + HttpUtility.JavaScriptStringEncode(id) +
					"';},get_subject:function(){return '" + HttpUtility.JavaScriptStringEncode(appointment.Subject) + "';}};}};" +
					"var r=" + OnClientAppointmentDeleting + "(document.getElementById('" + ClientID + "'),a);" +
					"return !a.c&&r!==false;";
			}
			if (DisplayDeleteConfirmation)
				return "return confirm('Delete this appointment?');";
			return null;
		}

		private void RenderCommandLink(HtmlTextWriter writer, string argument, string text, string cssClass, string onClick)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, argument, true));
			writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
			if (onClick != null)
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, onClick);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			// Signs outside ASCII are written as character references, whatever the response encoding.
			foreach (char c in HttpUtility.HtmlEncode(text))
				writer.Write(c > 127 ? "&#" + (int)c + ";" : c.ToString());
			writer.RenderEndTag();
		}

		#endregion
	}
}
