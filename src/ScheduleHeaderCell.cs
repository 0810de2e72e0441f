using System;
using System.Drawing;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// A date or day-name header above a column.
	/// </summary>
	internal class ScheduleHeaderCell
	{
		private Rectangle bounds;
		private string text;
		private DateTime date;

		/// <summary>
		/// Creates a header cell with bounds and text.
		/// </summary>
		public ScheduleHeaderCell(Rectangle bounds, string text)
		{
			this.bounds = bounds;
			this.text = text;
		}

		/// <summary>
		/// Gets or sets the bounds of the cell.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return this.bounds;
			}
			set
			{
				this.bounds = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the cell.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		/// <summary>
		/// Gets or sets the date of the cell.
		/// </summary>
		public DateTime Date
		{
			get
			{
				return this.date;
			}
			set
			{
				this.date = value;
			}
		}

		/// <summary>
		/// Gets the day of the week of the cell's date.
		/// </summary>
		public DayOfWeek DayOfWeek
		{
			get
			{
				return this.date.DayOfWeek;
			}
		}
	}
}
