namespace Janus.Windows.Schedule
{
	/// <summary>
	/// A three-valued setting: not set, on or off.
	/// </summary>
	public enum TriState
	{
		Empty,
		True,
		False,
	}
}
