/*
 * Tests date navigation, date and range queries, and the checks on date limits. MoveNext and
 * MovePrevious step by the current view's period: one day in day view, one week in week view, and
 * 35 days in month view. A step that would go past MaxDate is refused. The tests also cover
 * queries by date, range and owner, EnsureVisible scrolling, and how invalid WorkWeek, MaxDate and
 * Weeks values are refused or adjusted.
 */
using System;
using System.Linq;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class NavigationTests
	{
		private static DateTime Day(int month, int day)
		{
			return new DateTime(2026, month, day);
		}

		[Fact]
		public void MoveNextAndMovePreviousStepByTheViewsPeriodWithinMaxDate()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day(12, 14)))
			{
				int changes = 0;
				schedule.DatesChanged += delegate { changes++; };
				schedule.MoveNext();
				schedule.MoveNext();
				Assert.Equal(new[] { Day(12, 16) }, schedule.Dates.Cast<DateTime>());
				schedule.MovePrevious();
				Assert.Equal(new[] { Day(12, 15) }, schedule.Dates.Cast<DateTime>());
				Assert.Equal(Day(12, 15), schedule.Date);
				// Two MoveNext calls and one MovePrevious each raise DatesChanged once, three in
				// all.
				Assert.Equal(3, changes);

				schedule.View = ScheduleView.WeekView;
				schedule.Date = Day(12, 16);
				// The 16th is a Wednesday in the week starting Monday the 14th, so one step back
				// shows the week starting on the 7th.
				schedule.MovePrevious();
				schedule.Layout();
				Assert.Equal(Day(12, 7), schedule.Dates[0]);
				Assert.Equal(7, schedule.Dates.Count);
				ScrollState weeks = schedule.GetScrollState();
				// Two more scroll steps move the first date from the 7th to the 21st, so each
				// scroll step is one week.
				weeks.SetValue(weeks.GetValue() + 2);
				schedule.Layout();
				Assert.Equal(Day(12, 21), schedule.Dates[0]);
				schedule.MovePrevious();
				schedule.MovePrevious();

				schedule.View = ScheduleView.MonthView;
				schedule.Date = Day(12, 1);
				schedule.MoveNext();
				schedule.Layout();
				// Month view with the 1st shows a grid starting on Sunday the 29th of the previous
				// month; MoveNext adds 35 days to it, which gives January 3.
				Assert.Equal(new DateTime(2027, 1, 3), schedule.Dates[0]);
				Assert.Equal(35, schedule.Dates.Count);

				schedule.Date = Day(12, 1);
				schedule.MaxDate = Day(12, 31);
				schedule.MoveNext();
				schedule.Layout();
				// With MaxDate at the 31st, stepping forward 35 days would pass it, so the grid
				// stays at the 29th.
				Assert.Equal(Day(11, 29), schedule.Dates[0]);
				schedule.View = ScheduleView.WeekView;
				schedule.Date = Day(12, 28);
				schedule.MoveNext();
				schedule.Layout();
				// The next week would start on January 4, past MaxDate, so week view stays at the
				// 28th.
				Assert.Equal(Day(12, 28), schedule.Dates[0]);
			}
		}

		[Fact]
		public void QueriesReturnTheAppointmentsTouchingADateARangeOrAnOwner()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day(12, 14)))
			{
				ScheduleAppointmentOwner ann = new ScheduleAppointmentOwner("Ann");
				schedule.Owners.Add(ann);
				schedule.Owners.Add(new ScheduleAppointmentOwner("Bob"));
				ScheduleAppointment morning = schedule.Add(Day(12, 14).AddHours(9), Day(12, 14).AddHours(10), "Morning");
				ScheduleAppointment night = schedule.Add(Day(12, 13).AddHours(22), Day(12, 14).AddHours(1), "Night");
				ScheduleAppointment next = schedule.Add(Day(12, 15).AddHours(9), Day(12, 15).AddHours(10), "Next");
				morning.Owner = "Ann";
				next.Owner = "Ann";

				// Night runs from 22:00 on the 13th to 1:00 on the 14th, so it counts for the 14th
				// as well.
				Assert.Equal(new[] { morning, night }, schedule.GetAppointmentsFromDate(Day(12, 14)).OrderBy(a => a.Text));
				DateRange range = new DateRange(Day(12, 14), Day(12, 15));
				Assert.Equal(3, schedule.GetAppointmentsFromRange(range).Length);
				// Without grouping, the owner argument does not narrow the result: all three
				// appointments are still returned.
				Assert.Equal(3, schedule.GetAppointmentsFromRange(range, ann).Length);
				schedule.GroupAppointments = true;
				// Once grouping is on, only Ann's two appointments are returned.
				Assert.Equal(new[] { morning, next }, schedule.GetAppointmentsFromRange(range, ann));

				schedule.EnsureVisible(Day(12, 20).AddHours(20));
				schedule.Layout();
				Assert.Equal(Day(12, 20), schedule.Dates[0]);
				// Half-hour rows put 20:00 at row 40, which must lie within the visible rows from
				// the scroll value to value plus page size minus one.
				Assert.InRange(20 * 2, schedule.GetScrollState().GetValue(), schedule.GetScrollState().GetValue() + schedule.GetScrollState().GetPageSize() - 1);
				schedule.EnsureVisible(next);
				Assert.Equal(Day(12, 15), schedule.Dates[0]);
				int first = schedule.GetScrollState().GetValue();
				// Aims at the first row just below the visible area, the first row plus the number
				// of rows that fit under the top area, in 30-minute steps, so the view has to
				// scroll down.
				schedule.EnsureVisible(Day(12, 15).AddMinutes(30 * (first + (schedule.ClientRectangle.Height - (int)schedule.Field("topAreaHeight")) / (int)schedule.Field("rowHeight"))));
				Assert.True(schedule.GetScrollState().GetValue() > first);
			}
		}

		[Fact]
		public void InvalidDatesWeeksAndWorkWeeksAreRefused()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.MonthView, Day(12, 14)))
			{
				// A work week of zero throws ArgumentException.
				Assert.Throws<ArgumentException>(() => schedule.WorkWeek = 0);
				schedule.MinDate = Day(1, 1);
				// A MaxDate before MinDate is out of range, and so is a date at the far end of the
				// calendar.
				Assert.Throws<ArgumentOutOfRangeException>(() => schedule.MaxDate = new DateTime(2025, 12, 31));
				Assert.Throws<ArgumentOutOfRangeException>(() => schedule.MaxDate = new DateTime(9999, 1, 1));
				schedule.Weeks = 7;
				schedule.Weeks = 0;
				// After setting 7 and then 0, the value read back is 5.
				Assert.Equal(5, schedule.Weeks);
				schedule.MaxDate = Day(1, 15);
				// A MaxDate two weeks after MinDate cuts Weeks down to 2 and pulls the current
				// date back within the limit.
				Assert.Equal(2, schedule.Weeks);
				Assert.True(schedule.Date <= Day(1, 15));
			}
		}
	}
}
