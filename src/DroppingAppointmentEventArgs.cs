using System;
using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Data for the event raised before a dragged appointment is dropped; the handler may cancel the drop.
	/// </summary>
	public class DroppingAppointmentEventArgs : CancelEventArgs
	{
		private readonly ScheduleAppointment appointment;
		private readonly DateTime startTime;
		private readonly DateTime endTime;
		private readonly object owner;

		/// <summary>
		/// Creates the data for a drop of an appointment at new times and owner.
		/// </summary>
		public DroppingAppointmentEventArgs(ScheduleAppointment appointment, DateTime startTime, DateTime endTime, object owner)
		{
			this.appointment = appointment;
			this.startTime = startTime;
			this.endTime = endTime;
			this.owner = owner;
		}

		/// <summary>
		/// Gets the appointment being dropped.
		/// </summary>
		public ScheduleAppointment Appointment
		{
			get { return this.appointment; }
		}

		/// <summary>
		/// Gets the start time the appointment will take.
		/// </summary>
		public DateTime StartTime
		{
			get { return this.startTime; }
		}

		/// <summary>
		/// Gets the end time the appointment will take.
		/// </summary>
		public DateTime EndTime
		{
			get { return this.endTime; }
		}

		/// <summary>
		/// Gets the owner value the appointment will take.
		/// </summary>
		public object Owner
		{
			get { return this.owner; }
		}
	}
}
