/*
 * Delegate signature for appointment-text validation handlers, which receive
 * ValidatingAppointmentTextEventArgs.
 */
namespace Janus.Windows.Schedule
{
	using System.Windows.Forms;

	public delegate void ValidatingAppointmentTextEventHandler(object sender, ValidatingAppointmentTextEventArgs e);
}
