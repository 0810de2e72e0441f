using System;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// A span of time from a start to an end.
	/// </summary>
	public class DateRange
	{
		private readonly DateTime start;
		private readonly DateTime end;

		/// <summary>
		/// Creates a range from start to end.
		/// </summary>
		public DateRange(DateTime start, DateTime end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Gets the start of the range.
		/// </summary>
		public DateTime Start
		{
			get { return this.start; }
		}

		/// <summary>
		/// Gets the end of the range.
		/// </summary>
		public DateTime End
		{
			get { return this.end; }
		}
	}
}
