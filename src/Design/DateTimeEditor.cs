using System.Drawing.Design;

namespace Janus.Windows.Schedule.Design
{
	/// <summary>
	/// Design-time editor for date properties.
	/// </summary>
	public class DateTimeEditor : UITypeEditor
	{
	}
}
