using System.ComponentModel;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Data for the event raised before an appointment's edited text is accepted; the handler may reject it.
	/// </summary>
	public class ValidatingAppointmentTextEventArgs : CancelEventArgs
	{
		private readonly ScheduleAppointment appointment;
		private readonly string text;

		/// <summary>
		/// Creates the data for the edited text of an appointment.
		/// </summary>
		public ValidatingAppointmentTextEventArgs(ScheduleAppointment appointment, string text)
		{
			this.appointment = appointment;
			this.text = text;
		}

		/// <summary>
		/// Gets the appointment being edited.
		/// </summary>
		public ScheduleAppointment Appointment
		{
			get { return this.appointment; }
		}

		/// <summary>
		/// Gets the edited text.
		/// </summary>
		public string Text
		{
			get { return this.text; }
		}
	}
}
