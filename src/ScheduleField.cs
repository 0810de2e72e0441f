using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents an extra data field of the appointments, read from the data source by name.
	/// </summary>
	public class ScheduleField
	{
		private string dataMember = "";
		private Type type = typeof(string);

		/// <summary>
		/// Creates a string field with no data member.
		/// </summary>
		public ScheduleField()
		{
		}

		/// <summary>
		/// Creates a field for a data member of the given type.
		/// </summary>
		public ScheduleField(string dataMember, Type type)
		{
			this.dataMember = dataMember;
			this.type = type;
		}

		/// <summary>
		/// Gets or sets the name of the data member the field reads.
		/// </summary>
		public string DataMember
		{
			get { return this.dataMember; }
			set { this.dataMember = value; }
		}

		/// <summary>
		/// Gets or sets the type of the field's values.
		/// </summary>
		public Type Type
		{
			get { return this.type; }
			set { this.type = value; }
		}
	}
}
