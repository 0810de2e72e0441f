using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents the collection of the format conditions of a Schedule.
	/// </summary>
	public class ScheduleFormatConditionCollection : CollectionBase
	{
		private Schedule schedule;

		/// <summary>
		/// Creates an empty collection for a Schedule.
		/// </summary>
		public ScheduleFormatConditionCollection(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets or sets the format condition at an index.
		/// </summary>
		public ScheduleFormatCondition this[int index]
		{
			get { return (ScheduleFormatCondition)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Adds a format condition and returns its index.
		/// </summary>
		public int Add(ScheduleFormatCondition formatCondition)
		{
			return this.List.Add(formatCondition);
		}

		/// <summary>
		/// Returns the merged style of every condition the appointment meets, or null when none; the caller disposes its brushes.
		/// </summary>
		internal ScheduleFormatStyle GetStyle(ScheduleAppointment appointment)
		{
			ScheduleFormatStyle style = null;
			foreach (ScheduleFormatCondition formatCondition in this.InnerList)
			{
				if (formatCondition.Condition != null && formatCondition.FormatStyle != null && formatCondition.Condition.IfHit(appointment))
				{
					style = style == null ? new ScheduleFormatStyle(formatCondition.FormatStyle) : style.Merge(formatCondition.FormatStyle);
				}
			}
			return style;
		}

		/// <summary>
		/// Binds the inserted condition to the Schedule and lays it out again.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			((ScheduleFormatCondition)value).Bind(this.schedule);
		}

		/// <summary>
		/// Unbinds the removed condition and lays the Schedule out again.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			((ScheduleFormatCondition)value).Bind(null);
			this.schedule.InvalidateLayout();
		}

		/// <summary>
		/// Unbinds the old condition, binds the new one and lays the Schedule out again.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((ScheduleFormatCondition)oldValue).Bind(null);
			((ScheduleFormatCondition)newValue).Bind(this.schedule);
		}

		/// <summary>
		/// Unbinds every condition before the collection is cleared.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ScheduleFormatCondition formatCondition in this.InnerList)
			{
				formatCondition.Bind(null);
			}
		}

		/// <summary>
		/// Lays the Schedule out again after the collection is cleared.
		/// </summary>
		protected override void OnClearComplete()
		{
			this.schedule.InvalidateLayout();
		}
	}
}
