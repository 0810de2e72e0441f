namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The display state of an appointment.
	/// </summary>
	public enum AppointmentState
	{
		Normal,
		Focus,
	}
}
