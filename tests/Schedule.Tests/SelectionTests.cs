/*
 * Tests how mouse clicks and keys set the selected range and the selected appointments in day,
 * week and month view. At turns a time into a point in day view: in half-hour rows from 8:00,
 * 10:00 lies four rows down. The tests compare the selected range after each click or key, and the
 * shown dates where a move leaves the view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class SelectionTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		/// <summary>
		/// The point in the middle of the day column's row that starts at a time (8:00 is the first row shown).
		/// </summary>
		private static Point At(TestSchedule schedule, double hours)
		{
			int top = (int)schedule.Field("topAreaHeight");
			int row = (int)schedule.Field("rowHeight");
			return new Point(400, top + (int)((hours - 8) * 2) * row + row / 2);
		}

		[Fact]
		public void ClicksSelectTimeSlotsDaysAndAppointments()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment gamma = schedule.Add(Day.AddHours(13), Day.AddHours(14), "Gamma");
				schedule.Layout();
				Point ten = At(schedule, 10);
				Point halfPastEleven = At(schedule, 11.5);
				schedule.MouseDownAt(ten.X, ten.Y, Keys.None);
				// A plain click selects the half-hour slot that was hit, 10:00 to 10:30.
				Assert.Equal(Day.AddHours(10), schedule.SelectedRange.Start);
				Assert.Equal(Day.AddHours(10.5), schedule.SelectedRange.End);
				// Shift-click extends the selection to the end of the clicked slot, so 11:30 gives
				// a range ending at 12:00.
				schedule.MouseDownAt(halfPastEleven.X, halfPastEleven.Y, Keys.Shift);
				Assert.Equal(Day.AddHours(10), schedule.SelectedRange.Start);
				Assert.Equal(Day.AddHours(12), schedule.SelectedRange.End);

				// A click at y 5 hits the top area above the time rows and selects the whole day.
				schedule.MouseDownAt(400, 5, Keys.None);
				Assert.Equal(Day, schedule.SelectedRange.Start);
				Assert.Equal(Day.AddDays(1), schedule.SelectedRange.End);

				Point item = At(schedule, 13.5);
				// A click at 13:30 falls inside Gamma, which runs from 13:00 to 14:00, so Gamma
				// becomes selected.
				schedule.MouseDownAt(item.X, item.Y, Keys.None);
				Assert.True(gamma.Selected);
				schedule.MouseDownAt(ten.X, ten.Y, Keys.None);
				Assert.False(gamma.Selected);

				schedule.MouseDownAt(400, 5, Keys.None);
				// Switching to month view keeps the whole-day selection.
				schedule.View = ScheduleView.MonthView;
				Assert.Equal(Day.AddDays(1), schedule.SelectedRange.End);
				schedule.Date = new DateTime(2026, 12, 1);
				schedule.Layout();
				// The December grid starts on Sunday, November 29, so cell 11 is the 10th;
				// clicking it selects that whole day.
				Rectangle tenth = schedule.Columns.GetAt(11).Bounds;
				schedule.MouseDownAt(tenth.X + 10, tenth.Bottom - 10, Keys.None);
				Assert.Equal(new DateTime(2026, 12, 10), schedule.SelectedRange.Start);
				Assert.Equal(new DateTime(2026, 12, 11), schedule.SelectedRange.End);
			}
		}

		[Fact]
		public void KeysMoveAndExtendTheSelectionAndDeleteRemovesTheSelectedAppointment()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				schedule.Layout();
				Point ten = At(schedule, 10);
				schedule.MouseDownAt(ten.X, ten.Y, Keys.None);
				// Down moves the single slot half an hour to 10:30.
				schedule.Key(Keys.Down);
				Assert.Equal(Day.AddHours(10.5), schedule.SelectedRange.Start);
				// Shift+Down extends the range by one row, to 10:30–11:30.
				schedule.Key(Keys.Down | Keys.Shift);
				Assert.Equal(Day.AddHours(10.5), schedule.SelectedRange.Start);
				Assert.Equal(Day.AddHours(11.5), schedule.SelectedRange.End);
				// Right moves to the next day at 11:00, the last slot of the extended range, and
				// the view follows to that day.
				schedule.Key(Keys.Right);
				Assert.Equal(Day.AddDays(1).AddHours(11), schedule.SelectedRange.Start);
				Assert.Equal(Day.AddDays(1), schedule.Dates[0]);
				// Home moves to the start of the day, midnight on the 15th.
				schedule.Key(Keys.Home);
				Assert.Equal(Day.AddDays(1), schedule.SelectedRange.Start);
				schedule.Key(Keys.End);
				// End then Left moves the view back to the 14th.
				schedule.Key(Keys.Left);
				Assert.Equal(Day, schedule.Dates[0]);

				ScheduleAppointment gone = schedule.Add(Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10), "Gone");
				ScheduleAppointment kept = schedule.Add(Day.AddDays(1).AddHours(11), Day.AddDays(1).AddHours(12), "Kept");
				gone.Selected = true;
				// Delete removes the selected appointment and keeps the unselected one.
				schedule.Key(Keys.Delete);
				Assert.Equal(new[] { kept }, schedule.GetAppointmentsFromDate(Day.AddDays(1)));

				schedule.View = ScheduleView.WeekView;
				schedule.Layout();
				Rectangle thursday = schedule.Columns.GetAt(3).Bounds;
				schedule.MouseDownAt(thursday.X + 10, thursday.Bottom - 10, Keys.None);
				// Left from Thursday lands on Monday and Down on Tuesday, so days stack in two
				// side-by-side columns of the week view.
				schedule.Key(Keys.Left);
				Assert.Equal(Day, schedule.SelectedRange.Start);
				schedule.Key(Keys.Down);
				Assert.Equal(Day.AddDays(1), schedule.SelectedRange.Start);
				schedule.Key(Keys.Up);
				schedule.Key(Keys.Left);
				// Up goes back to Monday, and Left from Monday reaches the previous week's
				// Thursday, the 10th.
				Assert.Equal(new DateTime(2026, 12, 10), schedule.SelectedRange.Start);

				schedule.View = ScheduleView.MonthView;
				schedule.Date = new DateTime(2026, 12, 1);
				schedule.Layout();
				// Cell 34 is the last of the 35, which is January 2 when the grid starts on
				// November 29.
				Rectangle last = schedule.Columns.GetAt(34).Bounds;
				schedule.MouseDownAt(last.X + 10, last.Bottom - 10, Keys.None);
				schedule.Key(Keys.Down);
				schedule.Layout();
				// Down adds seven days, to January 9, and the grid scrolls one week, so its first
				// date becomes December 6.
				Assert.Equal(new DateTime(2027, 1, 9), schedule.SelectedRange.Start);
				Assert.Equal(new DateTime(2026, 12, 6), schedule.Dates[0]);
				schedule.MaxDate = new DateTime(2027, 1, 10);
				schedule.Key(Keys.Right);
				// Right moves one day to January 10, which the new MaxDate still allows.
				Assert.Equal(new DateTime(2027, 1, 10), schedule.SelectedRange.Start);
			}
		}
	}
}
