using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The per-date style records, kept in ascending date order.
	/// </summary>
	internal class ScheduleDateColumnCollection
	{
		private ArrayList items = new ArrayList();

		/// <summary>
		/// Gets the record at an index.
		/// </summary>
		public ScheduleColumn this[int index]
		{
			get
			{
				return (ScheduleColumn)this.items[index];
			}
		}

		/// <summary>
		/// Gets the number of records.
		/// </summary>
		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		/// <summary>
		/// Inserts a record after every record with an earlier or equal date.
		/// </summary>
		public void Add(ScheduleColumn column)
		{
			int index = this.items.Count;
			while (index > 0 && this[index - 1].Date > column.Date)
			{
				index--;
			}
			this.items.Insert(index, column);
		}
	}
}
