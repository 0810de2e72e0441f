using System;
using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// An owner of appointments: appointments whose Owner equals Value belong to it.
	/// </summary>
	public class ScheduleAppointmentOwner
	{
		private object value;
		private bool visible = true;
		private ScheduleHourRangeCollection dayViewHourRanges;

		/// <summary>
		/// The Schedule whose owner collection holds this owner; null when detached.
		/// </summary>
		internal Schedule schedule;

		/// <summary>
		/// Creates an owner without a value.
		/// </summary>
		public ScheduleAppointmentOwner() : this(null)
		{
		}

		/// <summary>
		/// Creates an owner for the given value.
		/// </summary>
		public ScheduleAppointmentOwner(object value)
		{
			this.value = value;
			this.dayViewHourRanges = new ScheduleHourRangeCollection(null);
		}

		/// <summary>
		/// Gets or sets the value the appointments' Owner is compared with.
		/// </summary>
		public object Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				this.NotifySchedule();
			}
		}

		/// <summary>
		/// Gets or sets whether the owner is shown.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get { return this.visible; }
			set
			{
				if (this.visible != value)
				{
					this.visible = value;
					this.NotifySchedule();
				}
			}
		}

		/// <summary>
		/// Gets the day-view hour ranges of this owner.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ScheduleHourRangeCollection DayViewHourRanges
		{
			get { return this.dayViewHourRanges; }
		}

		/// <summary>
		/// Tells whether the given owner value belongs to this owner.
		/// </summary>
		public bool Matches(object value)
		{
			return this.value == value || this.value != null && this.value.Equals(value);
		}

		private void NotifySchedule()
		{
			if (this.schedule != null)
			{
				this.schedule.OnOwnersChanged();
			}
		}
	}
}
