/*
 * Tests how the schedule paints a date's back color, how each appearance or range property's Reset
 * method returns it to the state its ShouldSerialize method treats as default, and how the day
 * view's navigation buttons move the shown day. Each test builds a TestSchedule around the same
 * Monday and drives it through its helpers. Layout returns a Bitmap of the painted control, and
 * the tests check single pixels of it against column bounds.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class AppearanceTests
	{
		/// <summary>
		/// The 14th of this month is a Monday, so in week view column 0 is Monday and column 1 is
		/// Tuesday.
		/// </summary>
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		[Fact]
		public void ADatesBackColorFillsItsCellInWeekAndMonthView()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.WeekView, Day))
			{
				// Colors the Tuesday only, so the Monday column serves as a cell that must keep
				// its normal color.
				schedule.SetDateBackColor(Day.AddDays(1), Color.Yellow);
				Bitmap bitmap = schedule.Layout();
				Rectangle tuesday = schedule.Columns.GetAt(1).Bounds;
				// The pixel sits 10 pixels inside the Tuesday cell's lower left corner, away from
				// its header, so only the cell fill can make it yellow.
				Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(tuesday.X + 10, tuesday.Bottom - 10).ToArgb());
				Rectangle monday = schedule.Columns.GetAt(0).Bounds;
				// A point 3 pixels below the Monday cell's top is expected to show something other
				// than the Tuesday's color.
				Assert.NotEqual(Color.Yellow.ToArgb(), bitmap.GetPixel(monday.X + 10, monday.Y + 3).ToArgb());

				schedule.View = ScheduleView.MonthView;
				bitmap = schedule.Layout();
				// Month view arranges its cells in another order, so the test looks up the Tuesday
				// by its date rather than by index.
				ScheduleColumn cell = schedule.Columns.Cast<ScheduleColumn>().Single(c => c.GetDate() == Day.AddDays(1));
				Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(cell.Bounds.X + 3, cell.Bounds.Y + 3).ToArgb());
			}
		}

		[Fact]
		public void ResetMethodsRestoreWhatShouldSerializeTreatsAsDefault()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				Font font = new Font(FontFamily.GenericSansSerif, 14);
				schedule.BackColor = Color.Beige;
				schedule.GridLineColor = Color.Red;
				schedule.WorkStartTime = TimeSpan.FromHours(7);
				// Setting the work start also moves the selected range's start to 7:00 on the
				// shown day, which the test confirms before going on.
				Assert.Equal(Day.AddHours(7), schedule.SelectedRange.Start);
				schedule.WorkEndTime = TimeSpan.FromHours(19);
				schedule.DayFont = font;
				schedule.MonthFont = font;
				schedule.MinDate = Day.AddYears(-1);
				schedule.MaxDate = Day.AddYears(1);
				schedule.WatermarkImage.Image = new Bitmap(4, 4);
				// Every changed property must report itself as non-default before the resets, or
				// the later false checks would prove nothing.
				Assert.True(schedule.ShouldSerializeBackColor() && schedule.ShouldSerializeGridLineColor() && schedule.ShouldSerializeWorkStartTime() && schedule.ShouldSerializeWorkEndTime());
				Assert.True(schedule.ShouldSerializeDayFont() && schedule.ShouldSerializeMonthFont() && schedule.ShouldSerializeMinDate() && schedule.ShouldSerializeMaxDate() && schedule.ShouldSerializeWatermarkImage());

				schedule.ResetBackColor();
				schedule.ResetGridLineColor();
				schedule.ResetWorkStartTime();
				schedule.ResetWorkEndTime();
				schedule.ResetDayFont();
				schedule.ResetMonthFont();
				schedule.ResetMinDate();
				schedule.ResetMaxDate();
				schedule.ResetWatermarkImage();
				// After all nine resets, none of the properties may still ask to be serialized.
				Assert.False(schedule.ShouldSerializeBackColor() || schedule.ShouldSerializeGridLineColor() || schedule.ShouldSerializeWorkStartTime() || schedule.ShouldSerializeWorkEndTime());
				Assert.False(schedule.ShouldSerializeDayFont() || schedule.ShouldSerializeMonthFont() || schedule.ShouldSerializeMinDate() || schedule.ShouldSerializeMaxDate() || schedule.ShouldSerializeWatermarkImage());
				// Spot-checks two reset values: the work start returns to 8:00 and the back color
				// to the system window color.
				Assert.Equal(TimeSpan.FromHours(8), schedule.WorkStartTime);
				Assert.Equal(SystemColors.Window, schedule.BackColor);
			}
		}

		[Fact]
		public void DayNavigationButtonsMoveTheDayViewByADay()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				// Turning the buttons on is expected to make every button in the all-day panel
				// visible.
				schedule.DayNavigationButtons = true;
				Control panel = schedule.Controls.Cast<Control>().Single(c => c is AllDayPanel);
				Button[] buttons = panel.Controls.OfType<Button>().ToArray();
				Assert.True(buttons.All(b => b.Visible));
				// The second button steps forward one day, from the 14th to the 15th.
				buttons[1].PerformClick();
				Assert.Equal(Day.AddDays(1), schedule.Dates[0]);
				// The first button steps back: two clicks from the 15th reach the 13th.
				buttons[0].PerformClick();
				buttons[0].PerformClick();
				Assert.Equal(Day.AddDays(-1), schedule.Dates[0]);
			}
		}
	}
}
