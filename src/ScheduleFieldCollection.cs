using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents the collection of the extra fields of a Schedule's appointments.
	/// </summary>
	public class ScheduleFieldCollection : CollectionBase
	{
		private Schedule schedule;

		/// <summary>
		/// Creates an empty collection for a Schedule.
		/// </summary>
		public ScheduleFieldCollection(Schedule schedule)
		{
			this.schedule = schedule;
		}

		/// <summary>
		/// Gets or sets the field at an index.
		/// </summary>
		public ScheduleField this[int index]
		{
			get { return (ScheduleField)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Adds a field and returns its index.
		/// </summary>
		public int Add(ScheduleField field)
		{
			return this.List.Add(field);
		}

		/// <summary>
		/// Adds the field's column to the unbound table.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			this.schedule.UpdateUnboundColumns((ScheduleField)value, FieldEditType.Add);
		}

		/// <summary>
		/// Removes the field's column from the unbound table.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			this.schedule.UpdateUnboundColumns((ScheduleField)value, FieldEditType.Remove);
		}

		/// <summary>
		/// Replaces the old field's column by the new one's in the unbound table.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			this.schedule.UpdateUnboundColumns((ScheduleField)oldValue, FieldEditType.Remove);
			this.schedule.UpdateUnboundColumns((ScheduleField)newValue, FieldEditType.Add);
		}

		/// <summary>
		/// Rebuilds the unbound table without the extra fields.
		/// </summary>
		protected override void OnClearComplete()
		{
			this.schedule.UpdateUnboundColumns(null, FieldEditType.Clear);
		}
	}
}
