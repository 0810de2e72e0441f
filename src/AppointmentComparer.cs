/*
 * Orders schedule appointments for sorting: earlier start date first, then earlier time of day,
 * then longer duration, then text, then index.
 */
using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	internal class AppointmentComparer : IComparer
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AppointmentComparer"/> class.
		/// </summary>
		internal AppointmentComparer()
		{
		}

		#endregion

		#region IComparer Members

		public int Compare(object x, object y)
		{
			// A null on either side counts as equal to anything.
			if (x == null || y == null)
			{
				return 0;
			}

			// Any other object type throws InvalidCastException here.
			ScheduleAppointment appointment1 = (ScheduleAppointment) x;
			ScheduleAppointment appointment2 = (ScheduleAppointment) y;

			int result = appointment1.StartTime.Date.CompareTo(appointment2.StartTime.Date);

			if (result == 0)
			{
				TimeSpan time1 = appointment1.StartTime.TimeOfDay;
				TimeSpan time2 = appointment2.StartTime.TimeOfDay;

				result = time1.CompareTo(time2);

				if (result == 0)
				{
					TimeSpan ts1 = appointment1.Duration;
					TimeSpan ts2 = appointment2.Duration;

					// Negated so longer appointments come first: 2h against 1h gives -1.
					result = -ts1.CompareTo(ts2);
				}

				if (result == 0)
				{
					string str1 = appointment1.Text;
					string str2 = appointment2.Text;

					// String.CompareTo compares by the current culture.
					result = str1.CompareTo(str2);
				}

				if (result == 0)
				{
					int idx1 = appointment1.Index;
					int idx2 = appointment2.Index;

					// Index breaks any remaining tie.
					result = idx1.CompareTo(idx2);
				}
			}

			return result;
		}

		#endregion
	}
}
