using System;
using System.Drawing;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// A day column or month cell of the layout, and the per-date style record.
	/// </summary>
	internal class ScheduleColumn
	{
		/// <summary>
		/// The bounds of the column in client coordinates.
		/// </summary>
		public Rectangle Bounds;

		private DateTime date;
		private ScheduleAppointmentOwner owner;
		private int index;
		private bool hasMore;
		private int overlapCount;
		private ScheduleFormatStyle style;
		private bool showFooter = true;
		private ScheduleHourRangeCollection dayViewHourRanges;

		/// <summary>
		/// Creates a column for a date with empty bounds.
		/// </summary>
		public ScheduleColumn(DateTime date)
		{
			this.date = date;
		}

		/// <summary>
		/// Creates a column for a date with the given bounds.
		/// </summary>
		public ScheduleColumn(DateTime date, Rectangle bounds)
		{
			this.date = date;
			this.Bounds = bounds;
		}

		/// <summary>
		/// Gets or sets the date of the column.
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
		/// Gets or sets the owner of the column; null when not grouping by owner.
		/// </summary>
		public ScheduleAppointmentOwner Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}

		/// <summary>
		/// Gets the number of overlapping appointment columns in the column.
		/// </summary>
		public int OverlapCount
		{
			get
			{
				return this.overlapCount;
			}
		}

		/// <summary>
		/// Gets or sets the format style of the date.
		/// </summary>
		public ScheduleFormatStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the column has a footer and can be selected.
		/// </summary>
		public bool ShowFooter
		{
			get
			{
				return this.showFooter;
			}
			set
			{
				this.showFooter = value;
			}
		}

		/// <summary>
		/// Gets or sets the working hours of the column in day view.
		/// </summary>
		public ScheduleHourRangeCollection DayViewHourRanges
		{
			get
			{
				return this.dayViewHourRanges;
			}
			set
			{
				this.dayViewHourRanges = value;
			}
		}

		/// <summary>
		/// Gets the date of the column.
		/// </summary>
		public DateTime GetDate()
		{
			return this.date;
		}

		/// <summary>
		/// Gets the date of the column.
		/// </summary>
		public DateTime GetDateInfo()
		{
			return this.date;
		}

		/// <summary>
		/// Gets the owner of the column.
		/// </summary>
		public ScheduleAppointmentOwner GetOwner()
		{
			return this.owner;
		}

		/// <summary>
		/// Gets the position of the column in its collection.
		/// </summary>
		public int GetIndex()
		{
			return this.index;
		}

		/// <summary>
		/// Sets the position of the column in its collection.
		/// </summary>
		internal void SetIndex(int index)
		{
			this.index = index;
		}

		/// <summary>
		/// Sets whether some appointments of the column are hidden.
		/// </summary>
		public void SetHasMore(bool hasMore)
		{
			this.hasMore = hasMore;
		}

		/// <summary>
		/// Gets whether some appointments of the column are hidden.
		/// </summary>
		public bool HasHiddenAppointments()
		{
			return this.hasMore;
		}

		/// <summary>
		/// Sets the number of overlapping appointment columns.
		/// </summary>
		public void SetOverlapCount(int count)
		{
			this.overlapCount = count;
		}
	}
}
