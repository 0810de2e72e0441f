using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a style applied to the appointments that meet a condition.
	/// </summary>
	public class ScheduleFormatCondition
	{
		private ScheduleFilterCondition condition;
		private ScheduleFormatStyle formatStyle;
		private Schedule schedule;

		/// <summary>
		/// Creates a format condition with no condition and no style.
		/// </summary>
		public ScheduleFormatCondition()
		{
		}

		/// <summary>
		/// Creates a format condition that applies a style to the appointments meeting a condition.
		/// </summary>
		public ScheduleFormatCondition(ScheduleFilterCondition condition, ScheduleFormatStyle formatStyle)
		{
			this.condition = condition;
			this.formatStyle = formatStyle;
		}

		/// <summary>
		/// Gets or sets the condition an appointment must meet.
		/// </summary>
		public ScheduleFilterCondition Condition
		{
			get { return this.condition; }
			set
			{
				this.condition = value;
				this.Bind(this.schedule);
			}
		}

		/// <summary>
		/// Gets or sets the style applied to the appointments that meet the condition.
		/// </summary>
		public ScheduleFormatStyle FormatStyle
		{
			get { return this.formatStyle; }
			set
			{
				this.formatStyle = value;
				this.Bind(this.schedule);
			}
		}

		/// <summary>
		/// Binds an unbound condition and the style to a Schedule (set by the collection; null detaches) and lays it out again.
		/// </summary>
		internal void Bind(Schedule schedule)
		{
			this.schedule = schedule;
			if (schedule == null)
			{
				return;
			}
			if (this.condition != null && this.condition.ScheduleControl == null)
			{
				this.condition.ScheduleControl = schedule;
			}
			if (this.formatStyle != null)
			{
				this.formatStyle.Schedule = schedule;
			}
			schedule.InvalidateLayout();
		}
	}
}
