namespace Janus.Windows.Schedule
{
	/// <summary>
	/// Keeps the first row shown by the day view.
	/// </summary>
	internal class DayViewScroll
	{
		private int position;

		/// <summary>
		/// Creates the day-view scroll position at the given first row.
		/// </summary>
		internal DayViewScroll(int position)
		{
			this.position = position;
		}

		/// <summary>
		/// Gets the first row shown.
		/// </summary>
		internal int GetPosition()
		{
			return this.position;
		}

		/// <summary>
		/// Sets the first row shown.
		/// </summary>
		internal void SetPosition(int position)
		{
			this.position = position;
		}
	}
}
