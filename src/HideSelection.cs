namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Whether the selection hides when the control loses focus or is shown in the inactive colour.
	/// </summary>
	public enum HideSelection
	{
		Always,
		HighlightInactive,
	}
}
