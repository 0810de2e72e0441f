/*
 * Tests data binding between the schedule and a data source. The tests check that rows of a
 * DataTable become appointments and that later row adds, deletes and clears show up in the
 * Appointments collection. Edits, removals and additions made through the schedule must be written
 * back to the rows. Bind sets the source before naming the start, end, text and owner columns. The
 * last test covers the case with no source, where custom fields work as columns of the schedule's
 * own table and Reset clears them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Janus.Windows.Common;
using Janus.Windows.Schedule;
using Xunit;

namespace Schedule.Tests
{
	public class BindingTests
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 14);

		/// <summary>
		/// Builds three one-hour rows on the test day, at 9, 11 and 13 o'clock, with Ann owning the
		/// first and third.
		/// </summary>
		private static DataTable CreateTable()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Start", typeof(DateTime));
			table.Columns.Add("End", typeof(DateTime));
			table.Columns.Add("Subject", typeof(string));
			table.Columns.Add("Person", typeof(string));
			table.Rows.Add(Day.AddHours(9), Day.AddHours(10), "Alpha", "Ann");
			table.Rows.Add(Day.AddHours(11), Day.AddHours(12), "Beta", "Bob");
			table.Rows.Add(Day.AddHours(13), Day.AddHours(14), "Gamma", "Ann");
			return table;
		}

		/// <summary>
		/// Plain item type used to bind a BindingList, so binding is also tested on objects that
		/// are not DataRows.
		/// </summary>
		public class Entry
		{
			public DateTime Start { get; set; }
			public DateTime End { get; set; }
			public string Subject { get; set; }
			public string Person { get; set; }
		}

		/// <summary>
		/// The source is assigned before the member names, and the names must exist in it; an
		/// unknown name throws, as the first test shows.
		/// </summary>
		private static void Bind(TestSchedule schedule, DataTable table)
		{
			schedule.DataSource = table;
			schedule.StartTimeMember = "Start";
			schedule.EndTimeMember = "End";
			schedule.TextMember = "Subject";
			schedule.OwnerMember = "Person";
		}

		[Fact]
		public void RowsOfTheSourceBecomeAppointmentsAndFollowItsChanges()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				DataTable table = CreateTable();
				int read = 0;
				// Counts AppointmentRead to show that reading each row raises the event, at least
				// once per row.
				schedule.AppointmentRead += delegate { read++; };
				Bind(schedule, table);
				Assert.Equal(3, schedule.Appointments.Count);
				ScheduleAppointment beta = schedule.Appointments[1];
				Assert.Equal(Day.AddHours(11), beta.StartTime);
				Assert.Equal(Day.AddHours(12), beta.EndTime);
				Assert.Equal("Beta", beta.Text);
				Assert.Equal("Bob", beta.Owner);
				Assert.True(read >= 3);
				// GetAppointment maps a row back to the appointment built from it.
				Assert.Same(beta, schedule.GetAppointment(table.Rows[1]));

				table.Rows.Add(Day.AddHours(15), Day.AddHours(16), "Delta", "Bob");
				Assert.Equal(4, schedule.Appointments.Count);
				Assert.Equal("Delta", schedule.Appointments[3].Text);
				// The rows were added and never accepted, so Delete removes the row from the
				// table, and the Beta row moves to index 0.
				table.Rows[0].Delete();
				Assert.Equal(3, schedule.Appointments.Count);
				Assert.Same(beta, schedule.GetAppointment(table.Rows[0]));
				table.Clear();
				Assert.Empty(schedule.Appointments);

				// Naming a column the table lacks throws, and the test checks the exact message.
				Exception wrong = Assert.ThrowsAny<Exception>(() => schedule.StartTimeMember = "Nope");
				Assert.Equal("The member does not exist in the data source.", wrong.Message);
			}
		}

		[Fact]
		public void ChangesInTheScheduleAreWrittenToTheRows()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				DataTable table = CreateTable();
				Bind(schedule, table);
				ScheduleAppointment beta = schedule.GetAppointment(table.Rows[1]);
				// Changing an appointment's properties writes the new values into the bound row at
				// once.
				beta.StartTime = Day.AddHours(10.5);
				beta.Text = "Beta moved";
				Assert.Equal(Day.AddHours(10.5), table.Rows[1]["Start"]);
				Assert.Equal("Beta moved", table.Rows[1]["Subject"]);
				// Removing an appointment deletes its row, so the table drops to two rows and the
				// Beta row moves to index 0.
				schedule.Appointments.Remove(schedule.GetAppointment(table.Rows[0]));
				Assert.Equal(2, table.Rows.Count);
				Assert.Equal("Beta moved", table.Rows[0]["Subject"]);
				// Beta's appointment still writes to its row after the move to index 0.
				beta.EndTime = Day.AddHours(13);
				Assert.Equal(Day.AddHours(13), table.Rows[0]["End"]);
				// A new appointment added through the schedule appends a row at the end of the
				// table, index 2 here.
				schedule.Appointments.Add(new ScheduleAppointment(Day.AddHours(17), Day.AddHours(18), "Added"));
				Assert.Equal("Added", table.Rows[2]["Subject"]);

				BindingList<Entry> entries = new BindingList<Entry>();
				entries.Add(new Entry { Start = Day.AddHours(9), End = Day.AddHours(10), Subject = "Omega" });
				// Replacing the source with a list of objects rebinds with the same member names,
				// since Entry's property names match the table's columns.
				schedule.DataSource = entries;
				schedule.Appointments[0].StartTime = Day.AddHours(8);
				Assert.Equal(Day.AddHours(8), entries[0].Start);
			}
		}

		[Fact]
		public void WithoutASourceFieldsAreColumnsOfTheSchedulesOwnTable()
		{
			using (TestSchedule schedule = new TestSchedule(ScheduleView.DayView, Day))
			{
				ScheduleAppointment alpha = schedule.Add(Day.AddHours(9), Day.AddHours(10), "Alpha");
				// With no DataSource, fields added through IJanusFieldOwner act as extra columns
				// that SetValue and GetValue can reach by name or by field object.
				IList fields = ((IJanusFieldOwner)schedule).Fields;
				fields.Add(new ScheduleField("Room", typeof(string)));
				schedule.SetValue(alpha, "Room", "A1");
				Assert.Equal("A1", schedule.GetValue(alpha, (ScheduleField)fields[0]));
				// Built-in values such as Text and StartTime can also be read by name, and they
				// follow changes to the appointment.
				Assert.Equal("Alpha", schedule.GetValue(alpha, "Text"));
				alpha.StartTime = Day.AddHours(8);
				Assert.Equal(Day.AddHours(8), schedule.GetValue(alpha, "StartTime"));

				schedule.Owners.Add(new ScheduleAppointmentOwner("Ann"));
				schedule.FormatConditions.Add(new ScheduleFormatCondition());
				// Reset empties the fields, owners and format conditions but leaves the
				// appointment and its text in place.
				schedule.Reset();
				Assert.Empty(fields);
				Assert.Empty(schedule.Owners);
				Assert.Empty(schedule.FormatConditions);
				Assert.Equal("Alpha", schedule.GetValue(alpha, "Text"));
			}
		}
	}
}
