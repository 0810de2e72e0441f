namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Specifies how a filter condition compares a field's value with its own value.
	/// </summary>
	public enum ConditionOperator
	{
		/// <summary>The values are equal.</summary>
		Equal,
		/// <summary>The values are not equal.</summary>
		NotEqual,
		/// <summary>The field's text contains the condition's text.</summary>
		Contains,
		/// <summary>The field's value is greater.</summary>
		GreaterThan,
		/// <summary>The field's value is less.</summary>
		LessThan
	}
}
