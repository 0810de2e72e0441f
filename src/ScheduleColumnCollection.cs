using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The columns or month cells of the current layout, in layout order.
	/// </summary>
	internal class ScheduleColumnCollection : ArrayList
	{
		/// <summary>
		/// Adds a column and records its position in it.
		/// </summary>
		public override int Add(object value)
		{
			int index = base.Add(value);
			((ScheduleColumn)value).SetIndex(index);
			return index;
		}

		/// <summary>
		/// Gets the column at an index.
		/// </summary>
		public ScheduleColumn GetAt(int index)
		{
			return (ScheduleColumn)this[index];
		}

		/// <summary>
		/// Gets the cell at an index.
		/// </summary>
		public ScheduleColumn GetCell(int index)
		{
			return (ScheduleColumn)this[index];
		}
	}
}
