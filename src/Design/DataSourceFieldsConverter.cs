using System.ComponentModel;

namespace Janus.Windows.Schedule.Design
{
	/// <summary>
	/// Converts the name of a data source member to and from text in the property grid.
	/// </summary>
	public class DataSourceFieldsConverter : StringConverter
	{
	}
}
