using Janus.Windows.Common;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Represents a filter that can be applied to a Schedule's appointments.
	/// </summary>
	public interface IFilterCondition : IJanusFilterCondition
	{
		/// <summary>
		/// Gets the condition that decides which appointments pass the filter.
		/// </summary>
		ScheduleFilterCondition FilterCondition { get; }
	}
}
