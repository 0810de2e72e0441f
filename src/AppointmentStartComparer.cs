namespace Janus.Windows.Schedule
{
	using System;
	using System.Collections;
	internal class AppointmentStartComparer : IComparer
	{
		internal AppointmentStartComparer() {	}
		public int Compare(object x, object y) {
			// A null on either side counts as equal rather than throwing.
			if(x == null || y == null)
				return(0);
			ScheduleAppointment a1 = (ScheduleAppointment)x;
			ScheduleAppointment a2 = (ScheduleAppointment)y;
			int compInt;
			compInt = a1.StartTime.CompareTo(a2.StartTime);
			if(compInt == 0) {
				// Negated so that at equal start the longer appointment sorts first, e.g.
				// durations 2h and 1h give -1.
				compInt = -a1.Duration.CompareTo(a2.Duration);
				if(compInt == 0)
					compInt = a1.StartTime.CompareTo(a2.StartTime);
				if(compInt == 0)
					compInt = a1.Text.CompareTo(a2.Text);
				if(compInt == 0)
					compInt = a1.Index.CompareTo(a2.Index);
			}
			return(compInt);
		}
	}
}
