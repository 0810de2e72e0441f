namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The length of a day view row; the value is the number of rows per hour.
	/// </summary>
	public enum Interval
	{
		SixtyMinutes = 1,
		ThirtyMinutes = 2,
		FifteenMinutes = 4,
		TenMinutes = 6,
		FiveMinutes = 12,
	}
}
