namespace Janus.Windows.Schedule
{
	/// <summary>
	/// A built-in format style to start from.
	/// </summary>
	public enum PredefinedStyle
	{
		None,
	}
}
