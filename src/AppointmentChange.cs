namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The appointment property being changed.
	/// </summary>
	public enum AppointmentChange
	{
		StartTime,
		EndTime,
		Owner,
		Text,
	}
}
