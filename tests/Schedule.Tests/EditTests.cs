/*
 * Tests in-place text editing of appointments. StartEdit opens a text box, reached through
 * CurrentEdit, over an appointment. EndEdit with no argument or with false commits the text;
 * EndEdit(true) discards it. A click elsewhere also commits a pending edit. Typing a letter on a
 * selected time range starts a new appointment for that range. The second test covers what blocks
 * or refuses an edit: a ValidatingAppointmentText handler that cancels, a refused date change
 * while an edit is open, and the AllowEdit and ReadOnly settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class EditTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		[Fact]
		public void EndEditCommitsTheTypedTextAndTypingOnARangeAddsAnAppointment()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10.5), "Alpha");
				schedule.Layout();
				schedule.StartEdit(alpha);
				TextBox box = schedule.CurrentEdit.TextBox;
				Assert.Equal("Alpha", box.Text);
				// The text box is placed one pixel below the item's top edge.
				Assert.Equal(schedule.Item("Alpha").Bounds.Top + 1, box.Top);
				box.Text += " review";
				schedule.EndEdit();
				Assert.Equal("Alpha review", alpha.Text);
				Assert.Null(schedule.CurrentEdit);
				schedule.StartEdit(alpha);
				schedule.CurrentEdit.TextBox.Text = "Alpha notes";
				// False does not cancel, so the typed text is committed, the same as with no
				// argument.
				schedule.EndEdit(false);
				Assert.Equal("Alpha notes", alpha.Text);

				int top = (int)schedule.Field("topAreaHeight");
				int row = (int)schedule.Field("rowHeight");
				schedule.StartEdit(alpha);
				schedule.CurrentEdit.TextBox.Text = "Alpha final";
				// Row 12 counted from 8:00 in half-hour rows is 14:00; clicking that empty slot
				// commits the open edit.
				schedule.MouseDownAt(400, top + 12 * row + 2, Keys.None);
				Assert.Equal("Alpha final", alpha.Text);
				schedule.MouseDownAt(400, top + 12 * row + 2, Keys.None);
				// A second click selects the 14:00 slot, and Shift+Down extends the range to
				// 15:00.
				schedule.Key(Keys.Down | Keys.Shift);
				// Typing a character on the selected range opens an editor that already holds it,
				// so appending "unch" gives "Lunch".
				schedule.Type('L');
				schedule.CurrentEdit.TextBox.Text += "unch";
				schedule.EndEdit();
				// Committing creates an appointment covering the selected range, 14:00 to 15:00.
				ScheduleAppointment lunch = schedule.GetAppointmentsFromRange(new DateRange(Day.AddHours(14), Day.AddHours(15)))[0];
				Assert.Equal("Lunch", lunch.Text);
				Assert.Equal(Day.AddHours(15), lunch.EndTime);
			}
		}

		[Fact]
		public void CancelAndRefusedTextsLeaveTheAppointmentAsItWas()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10.5), "Alpha");
				ScheduleAppointment beta = schedule.Add(Day.AddHours(12), Day.AddHours(13), "Beta");
				schedule.Layout();
				schedule.StartEdit(alpha);
				schedule.CurrentEdit.TextBox.Text = "Changed";
				// True cancels the edit: the text is discarded and the editor closes.
				schedule.EndEdit(true);
				Assert.Equal("Alpha", alpha.Text);
				Assert.Null(schedule.CurrentEdit);

				// Refuses only empty text, so an emptied box cannot be committed.
				schedule.ValidatingAppointmentText += delegate(object sender, ValidatingAppointmentTextEventArgs e) { e.Cancel = e.Text == ""; };
				schedule.StartEdit(alpha);
				schedule.CurrentEdit.TextBox.Text = "";
				schedule.EndEdit();
				// The refused text keeps the editor open with its empty text.
				Assert.NotNull(schedule.CurrentEdit);
				// While that edit is open, changing the date is refused and the shown date stays
				// on the 14th.
				schedule.Date = Day.AddDays(3);
				Assert.Equal(Day, schedule.Date);
				Assert.Equal("Alpha", alpha.Text);
				schedule.StartEdit(beta);
				// StartEdit on Beta does not replace the open edit: the box still holds Alpha's
				// empty text.
				Assert.Equal("", schedule.CurrentEdit.TextBox.Text);
				schedule.CurrentEdit.TextBox.Text = "Alpha 2";
				// The open edit still belongs to Alpha, so the new text lands on Alpha and Beta
				// keeps its text.
				schedule.EndEdit();
				Assert.Equal("Alpha 2", alpha.Text);
				Assert.Equal("Beta", beta.Text);
				Assert.Null(schedule.CurrentEdit);

				// With editing turned off, or with the schedule read-only, StartEdit opens no
				// editor.
				schedule.AllowEdit = false;
				schedule.StartEdit(alpha);
				Assert.Null(schedule.CurrentEdit);
				schedule.AllowEdit = true;
				schedule.ReadOnly = true;
				schedule.StartEdit(alpha);
				Assert.Null(schedule.CurrentEdit);
			}
		}
	}
}
