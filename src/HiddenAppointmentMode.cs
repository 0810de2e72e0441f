namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Whether the tips for appointments out of view show by themselves or only on request.
	/// </summary>
	public enum HiddenAppointmentMode
	{
		Automatic,
		Manual,
	}
}
