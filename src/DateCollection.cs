using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The dates shown by a Schedule, kept in ascending order.
	/// </summary>
	public class DateCollection : IEnumerable
	{
		private Schedule schedule;
		private ArrayList dates = new ArrayList();
		private int dayCount = 1;

		/// <summary>
		/// Creates a collection holding the Schedule's date (today without a Schedule).
		/// </summary>
		public DateCollection(Schedule schedule)
		{
			this.schedule = schedule;
			this.dates.Add(schedule != null ? schedule.Date.Date : DateTime.Today);
		}

		/// <summary>
		/// Gets the date at the given index.
		/// </summary>
		public DateTime this[int index]
		{
			get { return (DateTime)this.dates[index]; }
		}

		/// <summary>
		/// Gets the number of dates.
		/// </summary>
		public int Count
		{
			get { return this.dates.Count; }
		}

		/// <summary>
		/// Enumerates the dates in ascending order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.dates.GetEnumerator();
		}

		/// <summary>
		/// Tells whether the collection holds the date.
		/// </summary>
		public bool Contains(DateTime date)
		{
			return this.dates.Contains(date);
		}

		/// <summary>
		/// Adds the day of the date in order and tells the Schedule.
		/// </summary>
		public void Add(DateTime date)
		{
			this.AddDate(date);
			this.dayCount = this.dates.Count;
			this.Notify(true);
		}

		/// <summary>
		/// Removes the date at the given index and tells the Schedule, which raises DatesChanged only on the Add that follows.
		/// </summary>
		public void RemoveAt(int index)
		{
			this.dates.RemoveAt(index);
			this.dayCount = Math.Max(1, this.dates.Count);
			this.Notify(false);
		}

		/// <summary>
		/// Removes every date without telling the Schedule.
		/// </summary>
		public void ClearDates()
		{
			this.dates.Clear();
		}

		/// <summary>
		/// Adds the day of the date in order without telling the Schedule.
		/// </summary>
		public void AddDate(DateTime date)
		{
			date = date.Date;
			int index = this.dates.BinarySearch(date);
			if (index < 0)
			{
				index = ~index;
			}
			this.dates.Insert(index, date);
		}

		/// <summary>
		/// Rebuilds the dates as consecutive days from the Schedule's date, keeping their count, and tells the Schedule.
		/// </summary>
		public void Refresh()
		{
			DateTime first = this.schedule != null ? this.schedule.Date.Date : DateTime.Today;
			this.dates.Clear();
			for (int day = 0; day < this.dayCount; day++)
			{
				this.dates.Add(first.AddDays(day));
			}
			this.Notify(true);
		}

		/// <summary>
		/// Tells whether the other collection holds the same dates.
		/// </summary>
		public override bool Equals(object obj)
		{
			DateCollection other = obj as DateCollection;
			if (other == null || other.dates.Count != this.dates.Count)
			{
				return false;
			}
			for (int index = 0; index < this.dates.Count; index++)
			{
				if (!this.dates[index].Equals(other.dates[index]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Hash code over the dates.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 0;
			foreach (DateTime date in this.dates)
			{
				hash = hash * 31 + date.GetHashCode();
			}
			return hash;
		}

		private void Notify(bool raise)
		{
			if (this.schedule != null)
			{
				this.schedule.OnDateCollectionChanged(raise);
			}
		}
	}
}
