namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The look of the control's elements: flat, or raised when the mouse is over them.
	/// </summary>
	public enum Appearance
	{
		Normal,
		PopUp,
	}
}
