namespace Janus.Windows.Common
{
	/// <summary>
	/// Marks a filter condition that a field owner can hold.
	/// </summary>
	public interface IJanusFilterCondition
	{
	}
}
