/*
 * Exercises the Schedule's day, work-week, week and month layouts through TestSchedule. Each test
 * adds appointments, calls Layout to paint and place items, then checks item and cell bounds. Some
 * tests also check the date range shown after MoveNext or after setting Date. Dates come from Day,
 * so the expected weekdays follow from the calendar: Day(14) is a Monday, and Day(16) is a
 * Wednesday.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class ViewTests
	{
		/// <summary>
		/// Builds a time in the tests' fixed December from a day of the month plus fractional
		/// hours, so Day(14, 10.5) is 10:30 on the 14th.
		/// </summary>
		private static DateTime Day(int day, double hours)
		{
			return new DateTime(2026, 12, day).AddHours(hours);
		}

		/// <summary>
		/// Alpha lasts 1.5 hours and Gamma 1 hour, so heights scale as 3 to 2. Delta and Epsilon
		/// share 12:00 to 12:10, so they must be placed apart. The 24-hour Holiday belongs above
		/// the grid.
		/// </summary>
		[Fact]
		public void DayViewPutsOverlappingAppointmentsSideBySideAndLongOnesInTheAllDayArea()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day(14, 0)))
			{
				schedule.Add(Day(14, 9), Day(14, 10.5), "Alpha");
				schedule.Add(Day(14, 9.5), Day(14, 11), "Beta");
				schedule.Add(Day(14, 13), Day(14, 14), "Gamma");
				schedule.Add(Day(14, 0), Day(15, 0), "Holiday");
				schedule.Add(Day(14, 11).AddMinutes(20), Day(14, 12).AddMinutes(10), "Delta");
				schedule.Add(Day(14, 12), Day(14, 12.5), "Epsilon");
				// Appointments added after construction have no items until another paint lays
				// them out.
				schedule.Layout();

				Rectangle alpha = schedule.Item("Alpha").Bounds;
				Rectangle beta = schedule.Item("Beta").Bounds;
				Rectangle gamma = schedule.Item("Gamma").Bounds;
				Assert.True(alpha.Right <= beta.Left);
				Assert.True(alpha.Top < beta.Top && beta.Top < alpha.Bottom);
				Assert.Equal(alpha.Height * 2, gamma.Height * 3);
				Assert.Equal(alpha.Left, gamma.Left);
				Assert.True(gamma.Top >= beta.Bottom);
				Assert.False(schedule.Item("Delta").Bounds.IntersectsWith(schedule.Item("Epsilon").Bounds));
				Assert.Single(schedule.Items("allDayItems"));
				Assert.Equal("Holiday", schedule.Items("allDayItems")[0].Appointment.Text);
				Assert.True(schedule.Items("allDayItems")[0].Bounds.Bottom <= alpha.Top);
			}
		}

		/// <summary>
		/// Day(16) is a Wednesday, so the work week runs from the 14th to the 18th. Narrowing
		/// WorkWeek to two flags leaves two columns, and MoveNext keeps that pattern one week
		/// later.
		/// </summary>
		[Fact]
		public void WorkWeekShowsTheWorkDaysOfTheWeekHoldingDate()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.WorkWeek, Day(16, 0)))
			{
				Assert.Equal(new[] { Day(14, 0), Day(15, 0), Day(16, 0), Day(17, 0), Day(18, 0) }, schedule.Dates.Cast<DateTime>());
				schedule.WorkWeek = ScheduleDayOfWeek.Monday | ScheduleDayOfWeek.Wednesday;
				schedule.Layout();
				Assert.Equal(new[] { Day(14, 0), Day(16, 0) }, schedule.Dates.Cast<DateTime>());
				Assert.Equal(2, schedule.Columns.Count);
				schedule.MoveNext();
				Assert.Equal(new[] { Day(21, 0), Day(23, 0) }, schedule.Dates.Cast<DateTime>());
			}
		}

		/// <summary>
		/// Seven columns fill six cells. Monday to Wednesday come first, then Thursday, Friday, and
		/// Saturday stacked over Sunday, with Sunday ending level with Wednesday.
		/// </summary>
		[Fact]
		public void WeekViewHasSixCellsWithTheWeekendSharingOneAndEachDaysAppointments()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.WeekView, Day(16, 0)))
			{
				schedule.Add(Day(14, 9), Day(14, 10), "Alpha");
				schedule.Add(Day(19, 10), Day(19, 11), "Gamma");
				// Runs from 20:00 to 08:00 the next day, so it yields one item in each of the two
				// day cells.
				schedule.Add(Day(15, 20), Day(16, 8), "Night");
				// Eight hourly appointments on Thursday exceed what its cell can show, so some
				// stay hidden.
				for (int hour = 8; hour < 16; hour++)
				{
					schedule.Add(Day(17, hour), Day(17, hour + 1), "Thursday " + hour);
				}
				schedule.Layout();

				ScheduleColumnCollection cells = schedule.Columns;
				Assert.Equal(7, cells.Count);
				Assert.Equal(DayOfWeek.Monday, cells.GetAt(0).GetDate().DayOfWeek);
				Rectangle saturday = cells.GetAt(5).Bounds;
				Rectangle sunday = cells.GetAt(6).Bounds;
				Assert.Equal(saturday.Left, sunday.Left);
				Assert.Equal(saturday.Bottom, sunday.Top);
				Assert.Equal(cells.GetAt(2).Bounds.Bottom, sunday.Bottom);
				Assert.True(cells.GetAt(0).Bounds.Contains(schedule.Item("Alpha").Bounds));
				Assert.True(saturday.Contains(schedule.Item("Gamma").Bounds));
				int nights = 0;
				foreach (AppointmentItem item in schedule.Items("appointmentItems"))
				{
					if (item.Appointment.Text == "Night")
					{
						nights++;
					}
				}
				Assert.Equal(2, nights);
				Assert.True(cells.GetAt(3).HasHiddenAppointments());
				Assert.False(cells.GetAt(0).HasHiddenAppointments());
				schedule.MoveNext();
				Assert.Equal(Day(21, 0), schedule.Dates[0]);
			}
		}

		/// <summary>
		/// Five weeks give 35 cells starting on the Sunday before the 1st. Cell n then holds day
		/// n-1 of the month, so cell 11 is the 10th and cell 23 is the 22nd.
		/// </summary>
		[Fact]
		public void MonthViewShowsWeeksOfDaysWithABannerForLongAppointmentsAndTheMoreLabel()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.MonthView, Day(1, 0)))
			{
				schedule.Add(Day(10, 9), Day(10, 10), "Tenth");
				schedule.Add(Day(15, 9), Day(17, 17), "Three days");
				for (int hour = 8; hour < 16; hour++)
				{
					schedule.Add(Day(22, hour), Day(22, hour + 1), "Busy " + hour);
				}
				schedule.Layout();

				ScheduleColumnCollection cells = schedule.Columns;
				Assert.Equal(35, cells.Count);
				Assert.Equal(new DateTime(2026, 11, 29), cells.GetAt(0).GetDate());
				Assert.True(cells.GetAt(11).Bounds.Contains(schedule.Item("Tenth").Bounds));
				AppointmentItem banner = schedule.Item("Three days");
				Assert.True(banner.IsBanner);
				// The banner starts inside cell 16 and ends inside cell 18, the 15th through the
				// 17th.
				Assert.True(banner.Bounds.Left > cells.GetAt(16).Bounds.Left && banner.Bounds.Right < cells.GetAt(18).Bounds.Right && banner.Bounds.Right > cells.GetAt(18).Bounds.Left);
				Assert.True(cells.GetAt(23).HasHiddenAppointments());
				DateTip more = schedule.Controls.OfType<DateTip>().Single(t => t.Visible);
				Assert.True(cells.GetAt(23).Bounds.Contains(more.Bounds));
				// OnClick is protected on DateTip, so reflection performs the click that opens the
				// day it labels in DayView.
				typeof(DateTip).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(more, new object[] { EventArgs.Empty });
				Assert.Equal(ScheduleView.DayView, schedule.View);
				Assert.Equal(Day(22, 0), schedule.Dates[0]);
				schedule.View = ScheduleView.MonthView;
				schedule.Weeks = 3;
				schedule.Layout();
				Assert.Equal(21, schedule.Columns.Count);
			}
		}

		/// <summary>
		/// With no appointments, two columns share the width left of the scroll bar, so the second
		/// starts at half the bar's left edge. The last pixel before the bar is a grid line.
		/// </summary>
		[Fact]
		public void WeekViewStaysLeftOfTheScrollBarAndAFarDateShowsItsOwnWeek()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.WeekView, Day(16, 0)))
			{
				int bar = schedule.Controls.OfType<System.Windows.Forms.VScrollBar>().Single().Left;
				Bitmap bitmap = schedule.Layout();
				Assert.Equal(bar / 2, schedule.Columns.GetAt(3).Bounds.Left);
				Assert.Equal(schedule.GridLineColor.ToArgb(), bitmap.GetPixel(bar - 1, 100).ToArgb());
				schedule.Date = new DateTime(2028, 6, 14);
				Assert.Equal(new DateTime(2028, 6, 12), schedule.Dates[0]);
				// With MaxDate set, a later Date is held to the week containing MaxDate.
				schedule.MaxDate = new DateTime(2028, 12, 31);
				schedule.Date = new DateTime(2032, 1, 2);
				Assert.Equal(new DateTime(2028, 12, 25), schedule.Dates[0]);
				schedule.View = ScheduleView.MonthView;
				// Month view starts its range on the Sunday of the week holding the date.
				schedule.Date = new DateTime(2025, 3, 12);
				Assert.Equal(new DateTime(2025, 3, 9), schedule.Dates[0]);
			}
		}
	}
}
