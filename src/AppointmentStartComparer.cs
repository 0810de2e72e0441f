/*
 * Orders appointments by earlier start, then longer duration, then text, then index, for sorting
 * through the IComparer interface.
 */
namespace Janus.Windows.Schedule
{
	using System;
	using System.Collections;
	internal class AppointmentStartComparer : IComparer
	{
		internal AppointmentStartComparer() {	}
		public int Compare(object x, object y) {
			// A null on either side compares as equal to anything.
			if(x == null || y == null)
				return(0);
			ScheduleAppointment appointment1 = (ScheduleAppointment)x;
			ScheduleAppointment appointment2 = (ScheduleAppointment)y;
			int result;
			result = appointment1.StartTime.CompareTo(appointment2.StartTime);
			if(result == 0) {
				// Negated so that, at equal starts, a two-hour appointment sorts before a
				// thirty-minute one.
				result = -appointment1.Duration.CompareTo(appointment2.Duration);
				if(result == 0)
					result = appointment1.StartTime.CompareTo(appointment2.StartTime);
				if(result == 0)
					result = appointment1.Text.CompareTo(appointment2.Text);
				if(result == 0)
					result = appointment1.Index.CompareTo(appointment2.Index);
			}
			return(result);
		}
	}
}
