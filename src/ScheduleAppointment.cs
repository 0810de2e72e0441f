using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// An appointment shown by a Schedule: a time span, a text and an optional owner value.
	/// </summary>
	public class ScheduleAppointment
	{
		private DateTime startTime;
		private DateTime endTime;
		private string text;
		private object owner;
		private int index = -1;
		private object row;
		private bool selected;
		private Schedule schedule;

		/// <summary>
		/// The last moment the appointment shows: one tick before EndTime when it has a duration, else EndTime.
		/// </summary>
		internal DateTime displayEnd;

		/// <summary>
		/// The Schedule whose collection holds this appointment; null when detached.
		/// </summary>
		internal Schedule parentSchedule;

		/// <summary>
		/// Vertical lane the day-view layout put the appointment in.
		/// </summary>
		internal int LayoutColumn;

		/// <summary>
		/// Top of the appointment as laid out in day view, in pixels.
		/// </summary>
		internal int LayoutTop;

		/// <summary>
		/// Height of the appointment as laid out in day view, in pixels.
		/// </summary>
		internal int LayoutHeight;

		/// <summary>
		/// Creates an appointment from start to end with the given text.
		/// </summary>
		public ScheduleAppointment(DateTime start, DateTime end, string text)
		{
			this.startTime = start;
			this.endTime = end;
			this.text = text;
			this.UpdateDisplayEnd();
		}

		/// <summary>
		/// Creates an appointment without duration at the given start.
		/// </summary>
		public ScheduleAppointment(DateTime start, string text) : this(start, start, text)
		{
		}

		/// <summary>
		/// Gets or sets the start of the appointment.
		/// </summary>
		public DateTime StartTime
		{
			get { return this.startTime; }
			set { this.Change(AppointmentChange.StartTime, value); }
		}

		/// <summary>
		/// Gets or sets the end of the appointment.
		/// </summary>
		public DateTime EndTime
		{
			get { return this.endTime; }
			set { this.Change(AppointmentChange.EndTime, value); }
		}

		/// <summary>
		/// Gets or sets the text of the appointment.
		/// </summary>
		public string Text
		{
			get { return this.text; }
			set { this.Change(AppointmentChange.Text, value); }
		}

		/// <summary>
		/// Gets or sets the owner value of the appointment.
		/// </summary>
		public object Owner
		{
			get { return this.owner; }
			set { this.Change(AppointmentChange.Owner, value); }
		}

		/// <summary>
		/// Gets the length of the appointment.
		/// </summary>
		public TimeSpan Duration
		{
			get { return this.endTime - this.startTime; }
		}

		/// <summary>
		/// Gets or sets the index of the data source row of the appointment; -1 when none.
		/// </summary>
		public int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		/// <summary>
		/// Gets or sets the data source row stored with the appointment.
		/// </summary>
		public object Row
		{
			get { return this.row; }
			set { this.row = value; }
		}

		/// <summary>
		/// Gets or sets whether the appointment is selected.
		/// </summary>
		public bool Selected
		{
			get { return this.selected; }
			set
			{
				if (this.selected != value)
				{
					this.selected = value;
					if (this.parentSchedule != null)
					{
						this.parentSchedule.OnAppointmentSelectedChanged(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets the data source row of the appointment.
		/// </summary>
		public object DataRow
		{
			get { return this.parentSchedule != null ? this.parentSchedule.GetRow(this) : this.row; }
		}

		/// <summary>
		/// Gets or sets the Schedule that is inserting this appointment from its data source.
		/// </summary>
		public Schedule Schedule
		{
			get { return this.schedule; }
			set { this.schedule = value; }
		}

		/// <summary>
		/// Silent access to the start time.
		/// </summary>
		internal DateTime SilentStartTime
		{
			get { return this.startTime; }
			set
			{
				this.startTime = value;
				this.UpdateDisplayEnd();
			}
		}

		/// <summary>
		/// Silent access to the end time.
		/// </summary>
		internal DateTime SilentEndTime
		{
			get { return this.endTime; }
			set
			{
				this.endTime = value;
				this.UpdateDisplayEnd();
			}
		}

		/// <summary>
		/// Silent access to the owner value.
		/// </summary>
		internal object SilentOwner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		/// <summary>
		/// Access to the last displayed moment.
		/// </summary>
		internal DateTime DisplayEnd
		{
			get { return this.displayEnd; }
			set { this.displayEnd = value; }
		}

		/// <summary>
		/// Discards this appointment as a drag copy.
		/// </summary>
		internal void DiscardDragCopy()
		{
			this.parentSchedule.DiscardAppointment(this);
		}

		/// <summary>
		/// Sets the text without validation or events.
		/// </summary>
		internal void SetTextSilently(string value)
		{
			this.text = value;
		}

		/// <summary>
		/// Sets one value without validation or events.
		/// </summary>
		internal void SetValue(AppointmentChange change, object value)
		{
			switch (change)
			{
				case AppointmentChange.StartTime:
					this.SilentStartTime = (DateTime)value;
					break;
				case AppointmentChange.EndTime:
					this.SilentEndTime = (DateTime)value;
					break;
				case AppointmentChange.Owner:
					this.owner = value;
					break;
				case AppointmentChange.Text:
					this.text = (string)value;
					break;
			}
		}

		/// <summary>
		/// Gets the length of the part of the appointment that falls inside the given day.
		/// </summary>
		public TimeSpan GetDuration(DateTime day)
		{
			DateTime dayStart = day.Date;
			DateTime dayEnd = dayStart.AddDays(1);
			DateTime start = this.startTime > dayStart ? this.startTime : dayStart;
			DateTime end = this.endTime < dayEnd ? this.endTime : dayEnd;
			return end > start ? end - start : TimeSpan.Zero;
		}

		/// <summary>
		/// Gets the time from the start of the given day to the start of the appointment's part in it.
		/// </summary>
		public TimeSpan GetStartOffset(DateTime day)
		{
			DateTime dayStart = day.Date;
			return this.startTime > dayStart ? this.startTime - dayStart : TimeSpan.Zero;
		}

		private void Change(AppointmentChange change, object value)
		{
			if (this.parentSchedule != null)
			{
				this.parentSchedule.ChangeAppointment(this, change, value);
			}
			else
			{
				this.SetValue(change, value);
			}
		}

		private void UpdateDisplayEnd()
		{
			this.displayEnd = this.endTime > this.startTime ? this.endTime.AddTicks(-1) : this.endTime;
		}
	}
}
