using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The appointments of a Schedule; without a Schedule it is a plain list that notifies nobody.
	/// </summary>
	public class ScheduleAppointmentCollection : CollectionBase
	{
		private Schedule schedule;

		/// <summary>
		/// Creates a collection that reports its changes to the given Schedule (null: to nobody).
		/// </summary>
		public ScheduleAppointmentCollection(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// The underlying list, for silent adds and in-place sorts.
		/// </summary>
		internal new ArrayList InnerList
		{
			get { return base.InnerList; }
		}

		/// <summary>
		/// The underlying list, for silent adds and in-place sorts.
		/// </summary>
		internal ArrayList innerItems
		{
			get { return base.InnerList; }
		}

		/// <summary>
		/// Gets the appointment at the given index.
		/// </summary>
		public ScheduleAppointment this[int index]
		{
			get { return (ScheduleAppointment)base.InnerList[index]; }
		}

		/// <summary>
		/// Adds an appointment and returns its index.
		/// </summary>
		public int Add(ScheduleAppointment appointment)
		{
			return this.List.Add(appointment);
		}

		/// <summary>
		/// Inserts an appointment at the given index.
		/// </summary>
		public void Insert(int index, ScheduleAppointment appointment)
		{
			this.List.Insert(index, appointment);
		}

		/// <summary>
		/// Removes an appointment.
		/// </summary>
		public void Remove(ScheduleAppointment appointment)
		{
			this.List.Remove(appointment);
		}

		/// <summary>
		/// Tells whether the collection holds the appointment.
		/// </summary>
		public bool Contains(ScheduleAppointment appointment)
		{
			return base.InnerList.Contains(appointment);
		}

		/// <summary>
		/// Gets the index of the appointment, or -1.
		/// </summary>
		public int IndexOf(ScheduleAppointment appointment)
		{
			return base.InnerList.IndexOf(appointment);
		}

		/// <summary>
		/// Gets, in list order, the appointments that touch the range.
		/// </summary>
		public ArrayList GetRange(DateRange range, bool ignored)
		{
			return this.GetRange(range, ignored, null, false);
		}

		/// <summary>
		/// Gets, in list order, the appointments of the given owner value that touch the range.
		/// </summary>
		public ArrayList GetRange(DateRange range, bool ignored, object ownerValue)
		{
			return this.GetRange(range, ignored, ownerValue, true);
		}

		/// <summary>
		/// Gets the appointments that touch the given day.
		/// </summary>
		internal ArrayList GetRange(DateTime date)
		{
			return this.GetRange(new DateRange(date.Date, date.Date), false);
		}

		/// <summary>
		/// Gets the appointments that touch the range.
		/// </summary>
		internal ArrayList GetRange(DateRange range)
		{
			return this.GetRange(range, false);
		}

		/// <summary>
		/// Gets the appointments of the given owner value that touch the range.
		/// </summary>
		internal ArrayList GetRange(DateRange range, object ownerValue)
		{
			return this.GetRange(range, false, ownerValue);
		}

		/// <summary>
		/// Removes an appointment without any notification.
		/// </summary>
		internal void RemoveSilently(ScheduleAppointment appointment)
		{
			base.InnerList.Remove(appointment);
		}

		/// <summary>
		/// Links an inserted appointment to the Schedule and tells the Schedule.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			if (this.schedule != null)
			{
				ScheduleAppointment appointment = (ScheduleAppointment)value;
				appointment.parentSchedule = this.schedule;
				this.schedule.OnAppointmentAdded(appointment);
			}
		}

		/// <summary>
		/// Unlinks a removed appointment and tells the Schedule.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			if (this.schedule != null)
			{
				ScheduleAppointment appointment = (ScheduleAppointment)value;
				appointment.parentSchedule = null;
				this.schedule.OnAppointmentRemoved(appointment);
			}
		}

		/// <summary>
		/// Unlinks every appointment before the clear.
		/// </summary>
		protected override void OnClear()
		{
			if (this.schedule != null)
			{
				foreach (ScheduleAppointment appointment in base.InnerList)
				{
					appointment.parentSchedule = null;
				}
			}
		}

		/// <summary>
		/// Tells the Schedule after the clear.
		/// </summary>
		protected override void OnClearComplete()
		{
			if (this.schedule != null)
			{
				this.schedule.OnAppointmentsCleared();
			}
		}

		private ArrayList GetRange(DateRange range, bool ignored, object ownerValue, bool byOwner)
		{
			DateTime endBound = range.End.TimeOfDay == TimeSpan.Zero ? range.End.Date.AddDays(1) : range.End;
			ArrayList result = new ArrayList();
			foreach (ScheduleAppointment appointment in base.InnerList)
			{
				if (appointment.StartTime < endBound && (appointment.EndTime > range.Start || appointment.StartTime >= range.Start))
				{
					if (!byOwner || appointment.Owner == ownerValue || (appointment.Owner != null && appointment.Owner.Equals(ownerValue)))
					{
						result.Add(appointment);
					}
				}
			}
			return result;
		}
	}
}
