/*
 * Tests appointment owners: grouped layouts give each visible owner a column, CurrentOwner narrows
 * the view to one owner, and the owner list opened from the all-day panel picks another owner.
 * Create adds owners Ann and Bob, each with one appointment at the same hour, so each column holds
 * exactly one item. OnMouseDown is protected in both controls, so it is called through reflection
 * to simulate clicks.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class OwnerTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		private static TestSchedule Create(ScheduleView view)
		{
			TestSchedule schedule = new TestSchedule(view, Day);
			schedule.Owners.Add(new ScheduleAppointmentOwner("Ann"));
			schedule.Owners.Add(new ScheduleAppointmentOwner("Bob"));
			schedule.Add(Day.AddHours(9), Day.AddHours(10), "Ann's").Owner = "Ann";
			schedule.Add(Day.AddHours(9), Day.AddHours(10), "Bob's").Owner = "Bob";
			return schedule;
		}

		[Fact]
		public void GroupedDayViewGivesEachVisibleOwnerAColumnHoldingItsAppointments()
		{
			using (TestSchedule schedule = Create(ScheduleView.DayView))
			{
				schedule.GroupAppointments = true;
				schedule.Layout();
				ScheduleColumnCollection columns = schedule.Columns;
				Assert.Equal(new object[] { "Ann", "Bob" }, columns.Cast<ScheduleColumn>().Select(c => c.GetOwner().Value));
				// The item's left edge may lie up to 5 pixels before its column's left edge, but
				// never past the column's right edge.
				Assert.InRange(schedule.Item("Ann's").Bounds.Left, columns.GetAt(0).Bounds.Left - 5, columns.GetAt(0).Bounds.Right);
				Assert.InRange(schedule.Item("Bob's").Bounds.Left, columns.GetAt(1).Bounds.Left - 5, columns.GetAt(1).Bounds.Right);

				// Hiding Ann removes her column and her appointment's item from the layout.
				schedule.Owners[0].Visible = false;
				schedule.Layout();
				Assert.Equal(1, schedule.Columns.Count);
				Assert.Null(schedule.Item("Ann's"));
			}
		}

		[Fact]
		public void CurrentOwnerLimitsTheViewAndTheOwnerListPicksAnother()
		{
			using (TestSchedule schedule = Create(ScheduleView.DayView))
			{
				schedule.CurrentOwner = schedule.Owners[1];
				schedule.Layout();
				Assert.Equal(new[] { "Bob's" }, schedule.Items("appointmentItems").Select(i => i.Appointment.Text));

				Control panel = schedule.Controls.Cast<Control>().Single(c => c is AllDayPanel);
				int row = (int)schedule.Field("rowHeight");
				// Clicks 5 pixels into the panel's second row, which opens the owner drop-down.
				typeof(AllDayPanel).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, row + 5, 0) });
				Control list = schedule.Controls.Cast<Control>().Single(c => c is OwnerDropDown);
				Assert.True(list.Visible);
				// A click 5 pixels into the list picks its first entry, Ann, and closes the list.
				typeof(OwnerDropDown).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0) });
				Assert.Equal("Ann", schedule.CurrentOwner.Value);
				Assert.False(list.Visible);
				schedule.Layout();
				Assert.Equal(new[] { "Ann's" }, schedule.Items("appointmentItems").Select(i => i.Appointment.Text));

				schedule.View = ScheduleView.WeekView;
				schedule.GroupAppointments = true;
				schedule.Layout();
				Assert.Equal(new[] { "Ann's" }, schedule.Items("appointmentItems").Select(i => i.Appointment.Text));
				// In grouped week view with a current owner, the owner header is one row tall
				// across the full width at the top.
				Assert.Equal(new Rectangle(0, 0, schedule.ClientRectangle.Width, row), (Rectangle)schedule.Field("m_ownerHeaderBounds"));
			}
		}
	}
}
