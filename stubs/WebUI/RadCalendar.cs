// Stand-in for the Telerik.Web.UI calendar control used by the host module: a small working
// replacement written for this project, not the real product. It builds on the WebForms
// Calendar and re-raises its events with the argument types the host expects.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Calendar
{
	/// <summary>Data for <see cref="Telerik.Web.UI.RadCalendar.DayRender"/>.</summary>
	public class DayRenderEventArgs : EventArgs
	{
		public DayRenderEventArgs(TableCell cell, CalendarDay day)
		{
			Cell = cell;
			Day = day;
		}

		/// <summary>Cell being rendered for the day.</summary>
		public TableCell Cell { get; private set; }

		/// <summary>The day; its Date is the rendered date.</summary>
		public CalendarDay Day { get; private set; }
	}

	public delegate void DayRenderEventHandler(object sender, DayRenderEventArgs e);

	/// <summary>Data for <see cref="Telerik.Web.UI.RadCalendar.SelectionChanged"/>.</summary>
	public class SelectedDatesEventArgs : EventArgs
	{
		public SelectedDatesEventArgs(SelectedDatesCollection selectedDates)
		{
			SelectedDates = selectedDates;
		}

		public SelectedDatesCollection SelectedDates { get; private set; }
	}

	public delegate void SelectedDatesEventHandler(object sender, SelectedDatesEventArgs e);
}

namespace Telerik.Web.UI
{
	/// <summary>Month calendar; selecting a day posts back and raises SelectionChanged.</summary>
	public class RadCalendar : global::System.Web.UI.WebControls.Calendar
	{
		public RadCalendar()
		{
			AutoPostBack = true;
		}

		/// <summary>Kept for markup compatibility: selecting a day always posts back.</summary>
		public bool AutoPostBack { get; set; }

		/// <summary>Allows selecting whole weeks and months when true.</summary>
		public bool EnableMultiSelect
		{
			get { return SelectionMode == CalendarSelectionMode.DayWeek || SelectionMode == CalendarSelectionMode.DayWeekMonth; }
			set { SelectionMode = value ? CalendarSelectionMode.DayWeekMonth : CalendarSelectionMode.Day; }
		}

		public new event Telerik.Web.UI.Calendar.DayRenderEventHandler DayRender;

		public new event Telerik.Web.UI.Calendar.SelectedDatesEventHandler SelectionChanged;

		protected override void OnDayRender(TableCell cell, CalendarDay day)
		{
			base.OnDayRender(cell, day);
			if (DayRender != null)
				DayRender(this, new Telerik.Web.UI.Calendar.DayRenderEventArgs(cell, day));
		}

		protected override void OnSelectionChanged()
		{
			base.OnSelectionChanged();
			if (SelectionChanged != null)
				SelectionChanged(this, new Telerik.Web.UI.Calendar.SelectedDatesEventArgs(SelectedDates));
		}
	}
}
