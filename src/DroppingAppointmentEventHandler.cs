namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Signature for handlers of the event raised before a dragged appointment is dropped.
	/// </summary>
	public delegate void DroppingAppointmentEventHandler(object sender, DroppingAppointmentEventArgs e);
}
