using System;
using System.Windows.Forms;
using Janus.Windows.Schedule;

namespace Example
{
	/// <summary>
	/// Opens a window with a Schedule holding a few appointments on today's date.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Windows Forms needs the UI thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Form form = new Form();
			form.Text = "Schedule";
			form.Width = 800;
			form.Height = 600;
			Schedule schedule = new Schedule();
			schedule.Dock = DockStyle.Fill;
			DateTime today = DateTime.Today;
			schedule.Appointments.Add(new ScheduleAppointment(today.AddHours(9), today.AddHours(10.5), "Team meeting"));
			// Overlaps the meeting above from 9:30 to 10:30.
			schedule.Appointments.Add(new ScheduleAppointment(today.AddHours(9.5), today.AddHours(11), "Call with a client"));
			// Runs from midnight to the next midnight, so it spans one whole day.
			schedule.Appointments.Add(new ScheduleAppointment(today, today.AddDays(1), "Holiday"));
			form.Controls.Add(schedule);
			Application.Run(form);
		}
	}
}
