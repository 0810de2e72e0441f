using System;
using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a named filter condition kept by a Schedule.
	/// </summary>
	public class ScheduleStoredFilter : IFilterCondition
	{
		private string name;
		private ScheduleFilterCondition condition;
		private Schedule schedule;

		/// <summary>
		/// Creates a stored filter with no name and no condition.
		/// </summary>
		public ScheduleStoredFilter()
		{
		}

		/// <summary>
		/// Creates a named stored filter.
		/// </summary>
		public ScheduleStoredFilter(string name, ScheduleFilterCondition condition)
		{
			this.name = name;
			this.condition = condition;
		}

		/// <summary>
		/// Gets or sets the name of the filter.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets the condition of the filter.
		/// </summary>
		public ScheduleFilterCondition Condition
		{
			get { return this.condition; }
			set { this.condition = value; }
		}

		/// <summary>
		/// Returns the condition of the filter.
		/// </summary>
		[Browsable(false)]
		public ScheduleFilterCondition FilterCondition
		{
			get { return this.condition; }
		}

		/// <summary>
		/// Gets or sets the Schedule that keeps the filter; set by its collection.
		/// </summary>
		internal Schedule Schedule
		{
			get { return this.schedule; }
			set { this.schedule = value; }
		}

		/// <summary>
		/// Binds the condition to the filter's Schedule (true) or unbinds it (false).
		/// </summary>
		public void ResetAssoc(bool associate)
		{
			if (this.condition != null)
			{
				this.condition.ScheduleControl = associate ? this.schedule : null;
			}
		}
	}
}
