namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Which hour rows, if any, are drawn in the alternate colour.
	/// </summary>
	public enum HourEvenOdd
	{
		None,
		Even,
		Odd,
	}
}
