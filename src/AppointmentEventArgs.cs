using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Data for the events that concern one appointment.
	/// </summary>
	public class AppointmentEventArgs : EventArgs
	{
		private readonly ScheduleAppointment appointment;

		/// <summary>
		/// Creates the data for an appointment.
		/// </summary>
		public AppointmentEventArgs(ScheduleAppointment appointment)
		{
			this.appointment = appointment;
		}

		/// <summary>
		/// Gets the appointment the event concerns.
		/// </summary>
		public ScheduleAppointment Appointment
		{
			get { return this.appointment; }
		}
	}
}
