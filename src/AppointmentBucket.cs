using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The appointments of one day, and optionally of one owner, taken from a collection.
	/// </summary>
	internal class AppointmentBucket
	{
		private DateTime date;
		private ScheduleAppointmentOwner owner;
		private ArrayList appointments = new ArrayList();

		/// <summary>
		/// Collects the source's appointments that touch the given day.
		/// </summary>
		internal AppointmentBucket(ScheduleAppointmentCollection source, DateTime date, bool ignored) : this(source, date, ignored, null)
		{
		}

		/// <summary>
		/// Collects the source's appointments of the given owner that touch the given day; a null owner takes all.
		/// </summary>
		internal AppointmentBucket(ScheduleAppointmentCollection source, DateTime date, bool ignored, ScheduleAppointmentOwner owner)
		{
			this.date = date.Date;
			this.owner = owner;
			DateTime dayEnd = this.date.AddDays(1);
			foreach (ScheduleAppointment appointment in source)
			{
				if (appointment.StartTime < dayEnd && (appointment.EndTime > this.date || appointment.StartTime >= this.date)
					&& (owner == null || owner.Matches(appointment.Owner)))
				{
					this.appointments.Add(appointment);
				}
			}
		}

		/// <summary>
		/// Gets the day of the bucket.
		/// </summary>
		internal DateTime Date
		{
			get { return this.date; }
		}

		/// <summary>
		/// Gets the owner of the bucket, or null.
		/// </summary>
		internal ScheduleAppointmentOwner Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets the bucket's appointments; the same list on each call.
		/// </summary>
		internal ArrayList GetAppointments()
		{
			return this.appointments;
		}
	}
}
