namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The layout the Schedule shows: one or more days, a week, a month or the work week.
	/// </summary>
	public enum ScheduleView
	{
		DayView,
		WeekView,
		MonthView,
		WorkWeek,
	}
}
