using System.Drawing.Design;

namespace Janus.Windows.Schedule.Design
{
	/// <summary>
	/// Design-time editor for the properties that name a member of the data source.
	/// </summary>
	public class DataSourceFieldsEditor : UITypeEditor
	{
	}
}
