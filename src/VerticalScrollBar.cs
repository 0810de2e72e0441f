/*
 * Vertical scroll bar visibility modes: automatic, always shown, or never shown.
 */
namespace Janus.Windows.Schedule
{
	public enum VerticalScrollBar
	{
		Automatic = 0,
		Always = 1,
		Never = 2,
	}
}
