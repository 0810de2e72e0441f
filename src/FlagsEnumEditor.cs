using System.Drawing.Design;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Design-time editor for enum properties whose values combine as flags.
	/// </summary>
	public class FlagsEnumEditor : UITypeEditor
	{
	}
}
