/*
 * Activity block entity grouped by week. The partition key is the date of the Monday that starts
 * the data time's week in the given time zone. The row key joins the dog's GUID and the sortable
 * data time with an underscore, so all dogs' blocks for one local week share a partition, ordered
 * by dog, then time. The time zone name is stored with the entity.
 */
using System;
using AlviVel.Common.Storage.TableStorage.Extensions;
using AlviVel.Common.Time;


namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public class ActivityBlockByDogWeek : ActivityBlockShared
    {
        /// <summary>
        /// Day that opens a week; GetStartWeekDate steps back until the local day matches it.
        /// </summary>
        private static DayOfWeek StartOfWeekForActivity = DayOfWeek.Monday;

        public ActivityBlockByDogWeek(Guid dogId, UtcTime dataTime, UtcTime updateTime, string timezoneName) : base(updateTime, dogId, dataTime)
        {
            if ((Object)dataTime == null)
            {
                throw new ArgumentNullException(nameof(dataTime), "[NullGuard] dataTime is null.");
            }
            if ((Object)updateTime == null)
            {
                throw new ArgumentNullException(nameof(updateTime), "[NullGuard] updateTime is null.");
            }
            if (timezoneName == null)
            {
                throw new ArgumentNullException(nameof(timezoneName), "[NullGuard] timezoneName is null.");
            }
            base.PartitionKey = ActivityBlockByDogWeek.GetStartWeekDate(dataTime, timezoneName).DateToStringForTableStorage();
            base.RowKey = dogId.GuidToStringForTableStorage() + "_" + dataTime.UtcTimeToStringForTableStorage();
            base.TimeZoneName = timezoneName;
        }

        public ActivityBlockByDogWeek()
        {
        }
            

        /// <summary>
        /// Converts to local time in the named zone, then walks back day by day until the day is
        /// Monday. For example, a Thursday afternoon steps to the starts of Wednesday, Tuesday,
        /// then Monday, and that Monday's date is returned; a Monday returns its own date at once.
        /// </summary>
        public static Date GetStartWeekDate(UtcTime dataTime, string timezoneName)
        {
            if ((Object)dataTime == null)
            {
                throw new ArgumentNullException(nameof(dataTime), "[NullGuard] dataTime is null.");
            }
            if (timezoneName == null)
            {
                throw new ArgumentNullException(nameof(timezoneName), "[NullGuard] timezoneName is null.");
            }
            // The name must be an id known to the system time zone store.
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
            if (timeZone == null)
            {
                throw new Exception("No time zone for " + timezoneName + " in ActivityBlockByDogWeek");
            }
            var localTime = dataTime.ToLocalTime(timeZone);
            while (localTime.DayOfWeek != StartOfWeekForActivity)
            {
                // Each step jumps to the start of the previous local day, so the time of day of
                // the original value plays no part after the first step.
                localTime = localTime.Date.AddDays(-1).LocalTimeStartOfDay(timeZone);
            }
            return localTime.Date ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Time.Date AlviVel.Common.Storage.TableStorage.Entities.ActivityBlockByDogWeek::GetStartWeekDate(AlviVel.Common.Time.UtcTime,System.String)' is null.");
        }
    }
}
