using System.Drawing.Design;

namespace Janus.Windows.Schedule.Design
{
	/// <summary>
	/// Design-time editor for the Schedule's filter condition.
	/// </summary>
	public class TableFilterConditionEditor : UITypeEditor
	{
	}
}
