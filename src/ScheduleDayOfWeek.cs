using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Days of the week as single bits, so several days combine.
	/// </summary>
	[Flags]
	public enum ScheduleDayOfWeek
	{
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64,
	}
}
