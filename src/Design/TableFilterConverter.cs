using System.ComponentModel;

namespace Janus.Windows.Schedule.Design
{
	/// <summary>
	/// Converts the Schedule's filter condition for display in the property grid.
	/// </summary>
	public class TableFilterConverter : TypeConverter
	{
	}
}
