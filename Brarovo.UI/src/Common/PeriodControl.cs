/*
 * Lays out two date pickers as a From/to period and exposes their values, enabled states and
 * limits. The date getters drop the time unless ShowTime is set, and the setters clamp into the
 * picker's range. The appearance is applied when the control loads.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace Brarovo.UI.Common
{
	/// <summary>
	/// Custom is the only named period.
	/// </summary>
	public enum DatePeriod
	{
		Custom
	}
}

namespace Brarovo.UI.Common.Controls
{
	/// <summary>
	/// A period from one day to another, each picked in its own date box.
	/// </summary>
	public class PeriodControl : UserControl
	{
		private readonly DateTimePicker dateFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
		private readonly DateTimePicker dateTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };

		public PeriodControl()
		{
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
			panel.Controls.Add(new Label { Text = "From", AutoSize = true, Anchor = AnchorStyles.Left });
			panel.Controls.Add(dateFrom);
			panel.Controls.Add(new Label { Text = "to", AutoSize = true, Anchor = AnchorStyles.Left });
			panel.Controls.Add(dateTo);
			Controls.Add(panel);
		}

		public AppearanceObject Appearance { get; } = new AppearanceObject();
		/// <summary>
		/// Stored flags; of these, only ShowTime is read in this class, by DateFrom and DateTo.
		/// </summary>
		public bool CurrentPeriodOnly { get; set; }
		public bool CustomPeriodsVisible { get; set; }
		public bool ShowCurrentPeriod { get; set; }
		public bool ShowTime { get; set; }
		public bool VerticalLayout { get; set; }

		public DateTime DateFrom
		{
			// With ShowTime off, a picker holding 18:45 gives midnight of that day.
			get { return ShowTime ? dateFrom.Value : dateFrom.Value.Date; }
			// Clamped first, so a value outside MinDate and MaxDate is replaced by the nearer
			// limit instead of being rejected by the picker.
			set { dateFrom.Value = Clamp(value, dateFrom); }
		}

		public DateTime DateTo
		{
			get { return ShowTime ? dateTo.Value : dateTo.Value.Date; }
			set { dateTo.Value = Clamp(value, dateTo); }
		}

		public bool DateFromEnabled { get { return dateFrom.Enabled; } set { dateFrom.Enabled = value; } }
		public bool DateToEnabled { get { return dateTo.Enabled; } set { dateTo.Enabled = value; } }
		public DateTime DateFromMinValue { get { return dateFrom.MinDate; } set { dateFrom.MinDate = value; } }
		public DateTime DateFromMaxValue { get { return dateFrom.MaxDate; } set { dateFrom.MaxDate = value; } }
		public DateTime DateToMinValue { get { return dateTo.MinDate; } set { dateTo.MinDate = value; } }
		public DateTime DateToMaxValue { get { return dateTo.MaxDate; } set { dateTo.MaxDate = value; } }

		/// <summary>
		/// Example: with MinDate one day after the value, MinDate is returned; a value inside the
		/// range is returned unchanged.
		/// </summary>
		private static DateTime Clamp(DateTime value, DateTimePicker picker)
		{
			return value < picker.MinDate ? picker.MinDate : value > picker.MaxDate ? picker.MaxDate : value;
		}

		/// <summary>
		/// A custom period lets both days be picked.
		/// </summary>
		public void SetPeriod(DatePeriod period)
		{
			DateFromEnabled = true;
			DateToEnabled = true;
		}

		/// <summary>
		/// Appearance is applied once, at load; this class has no other call that applies it.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Appearance.ApplyTo(this);
		}
	}
}
