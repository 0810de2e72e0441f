using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The drag operations allowed on appointments.
	/// </summary>
	[Flags]
	public enum AllowAppointmentDrag
	{
		None = 0,
		Move = 1,
		Resize = 2,
		Copy = 4,
		All = Move | Resize | Copy,
	}
}
