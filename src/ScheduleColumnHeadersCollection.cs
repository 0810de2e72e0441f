using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The header cells of the current layout.
	/// </summary>
	internal class ScheduleColumnHeadersCollection : IEnumerable
	{
		private ArrayList items = new ArrayList();

		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		public ScheduleColumnHeadersCollection()
		{
		}

		/// <summary>
		/// Gets the cell at an index.
		/// </summary>
		public ScheduleHeaderCell this[int index]
		{
			get
			{
				return (ScheduleHeaderCell)this.items[index];
			}
		}

		/// <summary>
		/// Gets the number of cells.
		/// </summary>
		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		/// <summary>
		/// Adds a cell.
		/// </summary>
		public void Add(ScheduleHeaderCell cell)
		{
			this.items.Add(cell);
		}

		/// <summary>
		/// Enumerates the cells.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}
}
