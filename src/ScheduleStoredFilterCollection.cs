using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents the collection of the stored filters of a Schedule.
	/// </summary>
	public class ScheduleStoredFilterCollection : CollectionBase
	{
		private Schedule schedule;

		/// <summary>
		/// Creates an empty collection for a Schedule.
		/// </summary>
		public ScheduleStoredFilterCollection(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets or sets the stored filter at an index.
		/// </summary>
		public ScheduleStoredFilter this[int index]
		{
			get { return (ScheduleStoredFilter)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Adds a stored filter and returns its index.
		/// </summary>
		public int Add(ScheduleStoredFilter filter)
		{
			return this.List.Add(filter);
		}

		/// <summary>
		/// Gives the inserted filter this collection's Schedule.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			((ScheduleStoredFilter)value).Schedule = this.schedule;
		}

		/// <summary>
		/// Takes the Schedule from the removed filter.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			((ScheduleStoredFilter)value).Schedule = null;
		}

		/// <summary>
		/// Moves the Schedule from the old filter to the new one.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((ScheduleStoredFilter)oldValue).Schedule = null;
			((ScheduleStoredFilter)newValue).Schedule = this.schedule;
		}

		/// <summary>
		/// Takes the Schedule from every filter before the collection is cleared.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ScheduleStoredFilter filter in this.InnerList)
			{
				filter.Schedule = null;
			}
		}
	}
}
