/*
 * Contract for edit controls that expose a flat-border pen and a style-change hook.
 */
namespace Janus.Windows.Schedule.EditControls
{
	using System.Drawing;

	internal interface IFlatBorderControl
	{
		Pen FlatBorderPen
		{
			get;
		}
		void OnControlStyleChanged();
	}
}
