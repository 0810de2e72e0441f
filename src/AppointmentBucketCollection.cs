using System;
using System.Collections;

namespace Janus.Windows.Schedule
{
	/// <summary>
	/// The day buckets of the day-view layout.
	/// </summary>
	internal class AppointmentBucketCollection : CollectionBase
	{
		/// <summary>
		/// Adds a bucket.
		/// </summary>
		internal int Add(AppointmentBucket bucket)
		{
			return this.InnerList.Add(bucket);
		}

		/// <summary>
		/// Finds the bucket of the date without owner, else any bucket of the date, else an empty bucket.
		/// </summary>
		internal AppointmentBucket Find(DateTime date)
		{
			AppointmentBucket found = null;
			foreach (AppointmentBucket bucket in this.InnerList)
			{
				if (bucket.Date == date.Date)
				{
					if (bucket.Owner == null)
					{
						return bucket;
					}
					if (found == null)
					{
						found = bucket;
					}
				}
			}
			return found != null ? found : AppointmentBucketCollection.Empty(date);
		}

		/// <summary>
		/// Finds the bucket of the date and owner, else an empty bucket.
		/// </summary>
		internal AppointmentBucket Find(DateTime date, ScheduleAppointmentOwner owner)
		{
			foreach (AppointmentBucket bucket in this.InnerList)
			{
				if (bucket.Date == date.Date && bucket.Owner == owner)
				{
					return bucket;
				}
			}
			return AppointmentBucketCollection.Empty(date);
		}

		private static AppointmentBucket Empty(DateTime date)
		{
			return new AppointmentBucket(new ScheduleAppointmentCollection(null), date, false);
		}
	}
}
