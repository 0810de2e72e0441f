/*
 * Selects between the System default and a set wash color.
 */
namespace Janus.Windows.Schedule
{
	public enum WashMode
	{
		System = 0,
		UseWashColor = 1,
	}
}
