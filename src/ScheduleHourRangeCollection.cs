using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a collection of ScheduleHourRange objects.
	/// </summary>
	public class ScheduleHourRangeCollection : CollectionBase
	{
		private Schedule schedule;

		/// <summary>
		/// Creates an empty collection; the Schedule it repaints may be null.
		/// </summary>
		public ScheduleHourRangeCollection(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets or sets the range at an index.
		/// </summary>
		public ScheduleHourRange this[int index]
		{
			get { return (ScheduleHourRange)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Adds a range and returns its index.
		/// </summary>
		public int Add(ScheduleHourRange range)
		{
			return this.List.Add(range);
		}

		/// <summary>
		/// Returns a new collection of the ranges that apply to the given day.
		/// </summary>
		public ScheduleHourRangeCollection FindDayOfWeek(ScheduleDayOfWeek day)
		{
			ScheduleHourRangeCollection result = new ScheduleHourRangeCollection(this.schedule);
			foreach (ScheduleHourRange range in this.InnerList)
			{
				if ((range.DaysOfWeek & day) != 0)
				{
					result.InnerList.Add(range);
				}
			}
			return result;
		}

		/// <summary>
		/// Tells whether a time of day lies in any range of the collection.
		/// </summary>
		public bool Contains(TimeSpan time)
		{
			foreach (ScheduleHourRange range in this.InnerList)
			{
				if (time >= range.StartTime && time < range.EndTime)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tells whether another collection holds the same ranges by value, in the same order.
		/// </summary>
		public override bool Equals(object obj)
		{
			ScheduleHourRangeCollection other = obj as ScheduleHourRangeCollection;
			if (other == null || other.Count != this.Count)
			{
				return false;
			}
			for (int i = 0; i < this.Count; i++)
			{
				ScheduleHourRange a = this[i];
				ScheduleHourRange b = other[i];
				if (a.DaysOfWeek != b.DaysOfWeek || a.StartTime != b.StartTime || a.EndTime != b.EndTime)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns a hash code consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Count;
		}

		/// <summary>
		/// Repaints the Schedule, if any.
		/// </summary>
		internal void Repaint()
		{
			if (this.schedule != null)
			{
				this.schedule.InvalidateControl();
			}
		}

		/// <summary>
		/// Attaches the inserted range and repaints.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			((ScheduleHourRange)value).collection = this;
			this.Repaint();
		}

		/// <summary>
		/// Detaches the removed range and repaints.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			((ScheduleHourRange)value).collection = null;
			this.Repaint();
		}

		/// <summary>
		/// Attaches the new range, detaches the old one and repaints.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((ScheduleHourRange)oldValue).collection = null;
			((ScheduleHourRange)newValue).collection = this;
			this.Repaint();
		}

		/// <summary>
		/// Detaches every range before the collection is cleared.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ScheduleHourRange range in this.InnerList)
			{
				range.collection = null;
			}
		}

		/// <summary>
		/// Repaints after the collection is cleared.
		/// </summary>
		protected override void OnClearComplete()
		{
			this.Repaint();
		}
	}
}
