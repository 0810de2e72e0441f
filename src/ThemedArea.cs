namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The areas of the control that can be drawn with the system theme.
	/// </summary>
	public enum ThemedArea
	{
		Headers,
	}
}
