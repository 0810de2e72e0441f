namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Whether an appointment is being changed by the user.
	/// </summary>
	public enum EditType
	{
		None,
		Change,
	}
}
