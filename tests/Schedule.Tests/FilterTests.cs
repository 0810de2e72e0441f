/*
 * Tests filter and format conditions. Create builds a day-view schedule with three timed
 * appointments and an all-day one. Shown lays the schedule out and returns the sorted texts of the
 * timed items the layout produced, so a test can compare what is visible. A filter condition hides
 * what it does not match, an ApplyingFilter handler can keep the current filter, and a format
 * condition paints matching appointments in its style.
 */
using System;
using System.Drawing;
using System.Linq;
using Janus.Windows.Common;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class FilterTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		private static TestSchedule Create()
		{
			TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day);
			schedule.Add(Day.AddHours(9), Day.AddHours(10), "Alpha");
			schedule.Add(Day.AddHours(11), Day.AddHours(12), "Beta");
			schedule.Add(Day.AddHours(13), Day.AddHours(14), "Gamma");
			// Spans the whole day, so it appears among the all-day items rather than the timed
			// ones.
			schedule.Add(Day, Day.AddDays(1), "Holiday");
			return schedule;
		}

		private static string[] Shown(TestSchedule schedule)
		{
			schedule.Layout();
			return schedule.Items("appointmentItems").Select(i => i.Appointment.Text).OrderBy(t => t).ToArray();
		}

		[Fact]
		public void AFilterConditionShowsOnlyTheAppointmentsItHits()
		{
			using (TestSchedule schedule = Create())
			{
				int applied = 0;
				schedule.FilterApplied += delegate { applied++; };
				((IJanusFieldOwner)schedule).Fields.Add(new ScheduleField("Room", typeof(string)));
				// Only Beta gets a Room value, so it is the only appointment the R2 filter can
				// match.
				schedule.SetValue(schedule.Appointments[1], "Room", "R2");
				schedule.FilterCondition = new ScheduleFilterCondition("Room", ConditionOperator.Equal, "R2");
				Assert.Equal(new[] { "Beta" }, Shown(schedule));
				// The all-day appointment has no Room value, so it is filtered out as well.
				Assert.Empty(schedule.Items("allDayItems"));
				Assert.Equal(1, applied);

				// Cancelling ApplyingFilter keeps the old filter: clearing the condition changes
				// nothing and FilterApplied is not raised again.
				schedule.ApplyingFilter += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = true; };
				schedule.FilterCondition = null;
				Assert.Equal(new[] { "Beta" }, Shown(schedule));
				Assert.Equal(1, applied);
				// A new appointment is also tested against the kept filter, so Delta stays hidden.
				schedule.Add(Day.AddHours(15), Day.AddHours(16), "Delta");
				Assert.Equal(new[] { "Beta" }, Shown(schedule));

				using (TestSchedule other = Create())
				{
					ScheduleFilterCondition condition = new ScheduleFilterCondition("Text", ConditionOperator.Equal, "Alpha");
					other.FilterCondition = condition;
					// A condition already assigned to one schedule cannot be assigned to another;
					// doing so throws InvalidOperationException.
					Assert.Throws<InvalidOperationException>(() => schedule.FilterCondition = condition);
				}
			}
		}

		[Fact]
		public void AFormatConditionPaintsTheMatchingAppointmentWithItsStyle()
		{
			using (TestSchedule schedule = Create())
			{
				ScheduleFormatStyle style = new ScheduleFormatStyle(schedule, PredefinedStyle.None);
				style.BackColor = Color.Red;
				style.ForeColor = Color.White;
				// Lays out once before adding the condition, so the next layout shows that adding
				// it takes effect.
				schedule.Layout();
				schedule.FormatConditions.Add(new ScheduleFormatCondition(new ScheduleFilterCondition("Text", ConditionOperator.Equal, "Gamma"), style));
				Bitmap bitmap = schedule.Layout();
				AppointmentItem gamma = schedule.Item("Gamma");
				Assert.Equal(Color.Red, gamma.BackColor);
				Assert.Equal(Color.White, gamma.ForeColor);
				// A pixel 5 pixels inside Gamma's lower right corner must show the style's back
				// color.
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(gamma.Bounds.Right - 5, gamma.Bounds.Bottom - 5).ToArgb());
				// Appointments the condition does not match keep an empty back color.
				Assert.True(schedule.Item("Beta").BackColor.IsEmpty);
				// Changing the style after the condition was added shows on the next layout, so
				// the condition refers to the style rather than copying its colors.
				style.BackColor = Color.Blue;
				Assert.Equal(Color.Blue.ToArgb(), schedule.Layout().GetPixel(gamma.Bounds.Right - 5, gamma.Bounds.Bottom - 5).ToArgb());
			}
		}
	}
}
