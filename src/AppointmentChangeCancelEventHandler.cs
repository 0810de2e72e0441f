namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Signature for handlers of the event raised before an appointment property changes.
	/// </summary>
	public delegate void AppointmentChangeCancelEventHandler(object sender, AppointmentChangeCancelEventArgs e);
}
