using System;
using System.ComponentModel;
using System.Globalization;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a condition that compares one field of an appointment with a value.
	/// </summary>
	public class ScheduleFilterCondition : IFilterCondition
	{
		private string field;
		private ConditionOperator conditionOperator;
		private object value;
		private Schedule scheduleControl;

		/// <summary>
		/// Creates a condition on a field: StartTime, EndTime, Text, Owner or the DataMember of a Schedule field.
		/// </summary>
		public ScheduleFilterCondition(string field, ConditionOperator op, object value)
		{
			this.field = field;
			this.conditionOperator = op;
			this.value = value;
		}

		/// <summary>
		/// Gets or sets the name of the field compared.
		/// </summary>
		public string Field
		{
			get { return this.field; }
			set { this.field = value; }
		}

		/// <summary>
		/// Gets or sets the comparison.
		/// </summary>
		public ConditionOperator ConditionOperator
		{
			get { return this.conditionOperator; }
			set { this.conditionOperator = value; }
		}

		/// <summary>
		/// Gets or sets the value the field is compared with.
		/// </summary>
		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Gets or sets the Schedule the condition is bound to; its fields are read through it.
		/// </summary>
		[Browsable(false)]
		public Schedule ScheduleControl
		{
			get { return this.scheduleControl; }
			set { this.scheduleControl = value; }
		}

		/// <summary>
		/// Returns this condition.
		/// </summary>
		[Browsable(false)]
		public ScheduleFilterCondition FilterCondition
		{
			get { return this; }
		}

		/// <summary>
		/// Tells whether the condition is bound to no Schedule or to the given one.
		/// </summary>
		public bool IsBoundTo(Schedule schedule)
		{
			return this.scheduleControl == null || this.scheduleControl == schedule;
		}

		/// <summary>
		/// Tells whether an appointment meets the condition.
		/// </summary>
		public bool IfHit(ScheduleAppointment appointment)
		{
			object fieldValue = this.GetFieldValue(appointment);
			if (this.conditionOperator == ConditionOperator.Contains)
			{
				if (fieldValue == null || this.value == null)
				{
					return false;
				}
				string text = Convert.ToString(fieldValue, CultureInfo.CurrentCulture);
				string part = Convert.ToString(this.value, CultureInfo.CurrentCulture);
				return text.IndexOf(part, StringComparison.CurrentCultureIgnoreCase) >= 0;
			}
			if (fieldValue == null || this.value == null)
			{
				bool bothNull = fieldValue == null && this.value == null;
				switch (this.conditionOperator)
				{
					case ConditionOperator.Equal:
						return bothNull;
					case ConditionOperator.NotEqual:
						return !bothNull;
					default:
						return false;
				}
			}
			int result = this.Compare(fieldValue, this.value);
			switch (this.conditionOperator)
			{
				case ConditionOperator.Equal:
					return result == 0;
				case ConditionOperator.NotEqual:
					return result != 0;
				case ConditionOperator.GreaterThan:
					return result > 0;
				default:
					return result < 0;
			}
		}

		private object GetFieldValue(ScheduleAppointment appointment)
		{
			switch (this.field)
			{
				case "StartTime":
					return appointment.StartTime;
				case "EndTime":
					return appointment.EndTime;
				case "Text":
					return appointment.Text;
				case "Owner":
					return appointment.Owner;
			}
			if (this.scheduleControl == null)
			{
				return null;
			}
			return this.scheduleControl.GetValue(appointment, this.field);
		}

		/// <summary>
		/// Compares two non-null values, converting the second to the first one's type; as text when that fails.
		/// </summary>
		private int Compare(object a, object b)
		{
			if (a.GetType() != b.GetType())
			{
				try
				{
					b = Convert.ChangeType(b, a.GetType(), CultureInfo.CurrentCulture);
				}
				catch (Exception)
				{
					return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
				}
			}
			IComparable comparable = a as IComparable;
			if (comparable != null)
			{
				return comparable.CompareTo(b);
			}
			return a.Equals(b) ? 0 : string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}
	}
}
