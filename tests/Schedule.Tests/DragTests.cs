/*
 * Tests mouse-driven moves, resizes and owner changes of appointments in day view. Each test lays
 * the schedule out, reads an item's painted bounds, presses the mouse at a point in it, starts the
 * drag and drops at a point some rows away. Below turns a row count into pixels using the
 * schedule's rowHeight value. In day view one row is half an hour, so two rows move an appointment
 * by an hour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class DragTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		/// <summary>
		/// Negative rows give a point above the one passed in.
		/// </summary>
		private static Point Below(Point point, int rows, TestSchedule schedule)
		{
			return new Point(point.X, point.Y + rows * (int)schedule.Field("rowHeight"));
		}

		[Fact]
		public void DroppingAMovedAppointmentShiftsItUnlessAppointmentChangingCancels()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10.5), "Alpha");
				ScheduleAppointment beta = schedule.Add(Day.AddHours(12), Day.AddHours(13), "Beta");
				schedule.Layout();
				Rectangle bounds = schedule.Item("Alpha").Bounds;
				// The grab point is 20 pixels inside the top edge, so the press lands on the
				// item's body and not on an edge that would resize it.
				Point grab = new Point(bounds.X + 20, bounds.Y + 20);
				schedule.MouseDownAt(grab.X, grab.Y, Keys.None);
				// The Control-click on Beta adds it to the selection, so the move that follows
				// shifts both appointments.
				schedule.MouseDownAt(schedule.Item("Beta").Bounds.X + 20, schedule.Item("Beta").Bounds.Y + 10, Keys.Control);
				schedule.PressAt(grab.X, grab.Y);
				schedule.StartAppointmentDrag(schedule.Item("Alpha"));
				// Two rows down is one hour: Alpha goes from 9:00–10:30 to 10:00–11:30, and Beta,
				// which is selected too, from 12:00–13:00 to 13:00–14:00.
				schedule.DropAt(Below(grab, 2, schedule), alpha, DragDropEffects.Move);
				Assert.Equal(Day.AddHours(10), alpha.StartTime);
				Assert.Equal(Day.AddHours(11.5), alpha.EndTime);
				Assert.Equal(Day.AddHours(13), beta.StartTime);
				Assert.Equal(Day.AddHours(14), beta.EndTime);

				int changed = 0;
				schedule.AppointmentChanged += delegate { changed++; };
				// Cancelling every AppointmentChanging vetoes the second drag, so the times stay
				// as before and AppointmentChanged never fires.
				schedule.AppointmentChanging += delegate(object sender, AppointmentChangeCancelEventArgs e) { e.Cancel = true; };
				// Alpha now sits an hour lower, so the layout is redone and the grab point is
				// taken again from its new bounds.
				schedule.Layout();
				bounds = schedule.Item("Alpha").Bounds;
				grab = new Point(bounds.X + 20, bounds.Y + 20);
				schedule.MouseDownAt(grab.X, grab.Y, Keys.None);
				schedule.StartAppointmentDrag(schedule.Item("Alpha"));
				schedule.DropAt(Below(grab, 2, schedule), alpha, DragDropEffects.Move);
				Assert.Equal(Day.AddHours(10), alpha.StartTime);
				Assert.Equal(Day.AddHours(11.5), alpha.EndTime);
				Assert.Equal(0, changed);
			}
		}

		[Fact]
		public void DraggingAnEdgeResizesTheAppointment()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10.5), "Alpha");
				schedule.Layout();
				Rectangle bounds = schedule.Item("Alpha").Bounds;
				// Two pixels above the bottom edge is a resize grip, so the drop moves only the
				// end.
				Point bottom = new Point(bounds.X + 20, bounds.Bottom - 2);
				schedule.MouseDownAt(bottom.X, bottom.Y, Keys.None);
				schedule.StartAppointmentDrag(schedule.Item("Alpha"));
				// One row down adds half an hour to the end: 10:30 becomes 11:00, and the start
				// stays at 9:00.
				schedule.DropAppointment(Below(bottom, 1, schedule), DragDropEffects.None);
				Assert.Equal(Day.AddHours(9), alpha.StartTime);
				Assert.Equal(Day.AddHours(11), alpha.EndTime);

				// Uses the bounds from before the first resize; the top edge did not move, so the
				// point one pixel below it still hits the top grip.
				Point top = new Point(bounds.X + 20, bounds.Top + 1);
				schedule.MouseDownAt(top.X, top.Y, Keys.None);
				schedule.StartAppointmentDrag(schedule.Item("Alpha"));
				// Two rows up moves the start from 9:00 to 8:00 and leaves the end at 11:00.
				schedule.DropAppointment(Below(top, -2, schedule), DragDropEffects.None);
				Assert.Equal(Day.AddHours(8), alpha.StartTime);
				Assert.Equal(Day.AddHours(11), alpha.EndTime);
			}
		}
	
		[Fact]
		public void DroppingOnAnotherOwnersColumnGivesTheAppointmentThatOwner()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				schedule.Owners.Add(new ScheduleAppointmentOwner("Ann"));
				schedule.Owners.Add(new ScheduleAppointmentOwner("Bob"));
				// Grouping gives each owner its own column, Ann in column 0 and Bob in column 1.
				schedule.GroupAppointments = true;
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10), "Alpha");
				alpha.Owner = "Ann";
				int dropping = 0;
				schedule.DroppingAppointment += delegate { dropping++; };
				schedule.Layout();
				Rectangle bounds = schedule.Item("Alpha").Bounds;
				Point grab = new Point(bounds.X + 20, bounds.Y + 20);
				schedule.MouseDownAt(grab.X, grab.Y, Keys.None);
				schedule.StartAppointmentDrag(schedule.Item("Alpha"));
				// Keeps the same vertical position and moves into column 1, so only the owner
				// should change, not the time.
				schedule.DropAt(new Point(schedule.Columns.GetAt(1).Bounds.X + 20, grab.Y), alpha, DragDropEffects.Move);
				Assert.Equal("Bob", alpha.Owner);
				Assert.Equal(Day.AddHours(9), alpha.StartTime);
				// DroppingAppointment is raised once for the drop.
				Assert.Equal(1, dropping);
			}
		}
	}
}
