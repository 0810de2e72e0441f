using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Data for the event raised before an appointment property changes; the handler may cancel or replace the value.
	/// </summary>
	public class AppointmentChangeCancelEventArgs : CancelEventArgs
	{
		private readonly ScheduleAppointment appointment;
		private readonly AppointmentChange change;
		private object proposedValue;

		/// <summary>
		/// Creates the data for a change of an appointment to a proposed value.
		/// </summary>
		public AppointmentChangeCancelEventArgs(ScheduleAppointment appointment, AppointmentChange change, object proposedValue)
		{
			this.appointment = appointment;
			this.change = change;
			this.proposedValue = proposedValue;
		}

		/// <summary>
		/// Gets the appointment being changed.
		/// </summary>
		public ScheduleAppointment Appointment
		{
			get { return this.appointment; }
		}

		/// <summary>
		/// Gets the property being changed.
		/// </summary>
		public AppointmentChange Change
		{
			get { return this.change; }
		}

		/// <summary>
		/// Gets or sets the value the property will take.
		/// </summary>
		public object ProposedValue
		{
			get { return this.proposedValue; }
			set { this.proposedValue = value; }
		}
	}
}
