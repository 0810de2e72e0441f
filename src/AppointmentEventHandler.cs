namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Signature for handlers of the events that concern one appointment.
	/// </summary>
	public delegate void AppointmentEventHandler(object sender, AppointmentEventArgs e);
}
