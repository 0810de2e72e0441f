/*
 * Checks that appointments added straight to the schedule can be found by day and by time range,
 * and that results keep the order in which the appointments were added.
 */
using System;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class AppointmentQueryTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		[Fact]
		public void AddedAppointmentsAreFoundByDateAndRange()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10.5), "Alpha");
				ScheduleAppointment beta = schedule.Add(Day.AddHours(9.5), Day.AddHours(11), "Beta");
				ScheduleAppointment next = schedule.Add(Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10), "Next");

				// Alpha and Beta fall on the test day, and Next falls on the following day, so
				// only the first two count for this date.
				Assert.Equal(new[] { alpha, beta }, schedule.GetAppointmentsFromDate(Day));
				// Alpha ends at exactly 10:30, where this range starts, and is expected to be left
				// out, so an appointment that only touches the range start does not count.
				Assert.Equal(new[] { beta }, schedule.GetAppointmentsFromRange(new DateRange(Day.AddHours(10.5), Day.AddHours(12))));
				// Next starts at 9:00 on the range's end date, yet the test expects it, so a
				// midnight end here still reaches into that day.
				Assert.Equal(new[] { alpha, beta, next }, schedule.GetAppointmentsFromRange(new DateRange(Day, Day.AddDays(1))));
			}
		}
	}
}
