namespace Janus.Windows.Schedule
{
	/// <summary>
	/// What a drag does to an appointment: move it or move one of its edges.
	/// </summary>
	public enum DragType
	{
		Move,
		ResizeLeft,
		ResizeRight,
	}
}
