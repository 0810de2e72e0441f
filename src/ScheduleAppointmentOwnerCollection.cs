using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The owners of a Schedule.
	/// </summary>
	public class ScheduleAppointmentOwnerCollection : CollectionBase
	{
		private Schedule schedule;

		/// <summary>
		/// Creates an owner collection that reports its changes to the given Schedule.
		/// </summary>
		public ScheduleAppointmentOwnerCollection(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets the owner at the given index.
		/// </summary>
		public ScheduleAppointmentOwner this[int index]
		{
			get { return (ScheduleAppointmentOwner)this.InnerList[index]; }
		}

		/// <summary>
		/// Adds an owner and returns its index.
		/// </summary>
		public int Add(ScheduleAppointmentOwner owner)
		{
			return this.List.Add(owner);
		}

		/// <summary>
		/// Removes an owner.
		/// </summary>
		public void Remove(ScheduleAppointmentOwner owner)
		{
			this.List.Remove(owner);
		}

		/// <summary>
		/// Tells whether the collection holds the owner.
		/// </summary>
		public bool Contains(ScheduleAppointmentOwner owner)
		{
			return this.InnerList.Contains(owner);
		}

		/// <summary>
		/// Links an added owner to the Schedule and tells the Schedule.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			((ScheduleAppointmentOwner)value).schedule = this.schedule;
			this.Notify();
		}

		/// <summary>
		/// Unlinks a removed owner and tells the Schedule.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			((ScheduleAppointmentOwner)value).schedule = null;
			this.Notify();
		}

		/// <summary>
		/// Unlinks every owner before the clear.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ScheduleAppointmentOwner owner in this.InnerList)
			{
				owner.schedule = null;
			}
		}

		/// <summary>
		/// Tells the Schedule after the clear.
		/// </summary>
		protected override void OnClearComplete()
		{
			this.Notify();
		}

		private void Notify()
		{
			if (this.schedule != null)
			{
				this.schedule.OnOwnersChanged();
			}
		}
	}
}
