using System;
using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a range of hours on some days of the week, shaded as working time in day view.
	/// </summary>
	public class ScheduleHourRange
	{
		private ScheduleDayOfWeek daysOfWeek;
		private TimeSpan startTime;
		private TimeSpan endTime;
		internal ScheduleHourRangeCollection collection;

		/// <summary>
		/// Creates an empty range.
		/// </summary>
		public ScheduleHourRange()
		{
		}

		/// <summary>
		/// Creates a range of hours on the given days.
		/// </summary>
		public ScheduleHourRange(ScheduleDayOfWeek days, TimeSpan start, TimeSpan end)
		{
			this.daysOfWeek = days;
			this.startTime = start;
			this.endTime = end;
		}

		/// <summary>
		/// Gets or sets the days of the week the range applies to.
		/// </summary>
		public ScheduleDayOfWeek DaysOfWeek
		{
			get { return this.daysOfWeek; }
			set
			{
				this.daysOfWeek = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets the time of day the range starts.
		/// </summary>
		public TimeSpan StartTime
		{
			get { return this.startTime; }
			set
			{
				this.startTime = value;
				this.Repaint();
			}
		}

		/// <summary>
		/// Gets or sets the time of day the range ends (exclusive).
		/// </summary>
		public TimeSpan EndTime
		{
			get { return this.endTime; }
			set
			{
				this.endTime = value;
				this.Repaint();
			}
		}

		private void Repaint()
		{
			if (this.collection != null)
			{
				this.collection.Repaint();
			}
		}
	}
}
