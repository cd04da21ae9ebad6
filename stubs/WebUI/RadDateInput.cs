// Stand-in for the Telerik.Web.UI date input and date pickers used by the host module: a
// small working replacement written for this project, not the real product. The value is
// edited in a plain text box in invariant "yyyy-MM-dd" (or "yyyy-MM-dd HH:mm") form.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>Text box holding a date; the posted text is parsed back on postback.</summary>
	public class RadDateInput : WebControl, IPostBackDataHandler, ITextControl
	{
		public RadDateInput()
			: base(HtmlTextWriterTag.Input)
		{
			DateFormat = "yyyy-MM-dd";
			MinDate = new DateTime(1900, 1, 1);
			MaxDate = new DateTime(2099, 12, 31, 23, 59, 59);
		}

		/// <summary>Invariant format used to show the date.</summary>
		public string DateFormat { get; set; }

		public DateTime MinDate { get; set; }

		public DateTime MaxDate { get; set; }

		/// <summary>The date, or null when empty. Dates outside MinDate..MaxDate clear it.</summary>
		public DateTime? SelectedDate
		{
			get { return (DateTime?)ViewState["SelectedDate"]; }
			set
			{
				if (value.HasValue && (value.Value < MinDate || value.Value > MaxDate))
					value = null;
				ViewState["SelectedDate"] = value;
			}
		}

		/// <summary>The date as shown in the box; set accepts the same or culture formats.</summary>
		public string Text
		{
			get
			{
				DateTime? date = SelectedDate;
				return date.HasValue ? date.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : String.Empty;
			}
			set { SelectedDate = Parse(value); }
		}

		private DateTime? Parse(string text)
		{
			if (String.IsNullOrEmpty(text) || text.Trim().Length == 0)
				return null;

			text = text.Trim();
			DateTime date;
			string[] formats = { DateFormat, "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };
			if (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
				|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
				|| DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				return date;
			}
			return null;
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
			base.AddAttributesToRender(writer);
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			if (posted != null)
				Text = posted;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}
	}

	/// <summary>Date picker: a <see cref="RadDateInput"/> child showing the date only.</summary>
	public class RadDatePicker : WebControl, INamingContainer, ITextControl
	{
		private readonly RadDateInput dateInput = new RadDateInput();

		public RadDatePicker()
			: base(HtmlTextWriterTag.Span)
		{
			dateInput.ID = "dateInput";
		}

		/// <summary>The text box holding the value.</summary>
		public RadDateInput DateInput
		{
			get { return dateInput; }
		}

		public DateTime? SelectedDate
		{
			get { return dateInput.SelectedDate; }
			set { dateInput.SelectedDate = value; }
		}

		public DateTime MinDate
		{
			get { return dateInput.MinDate; }
			set { dateInput.MinDate = value; }
		}

		public DateTime MaxDate
		{
			get { return dateInput.MaxDate; }
			set { dateInput.MaxDate = value; }
		}

		public string Text
		{
			get { return dateInput.Text; }
			set { dateInput.Text = value; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			EnsureChildControls();
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			Controls.Add(dateInput);
		}
	}

	/// <summary>Date and time picker; shows "yyyy-MM-dd HH:mm".</summary>
	public class RadDateTimePicker : RadDatePicker
	{
		public RadDateTimePicker()
		{
			DateInput.DateFormat = "yyyy-MM-dd HH:mm";
		}
	}
}
