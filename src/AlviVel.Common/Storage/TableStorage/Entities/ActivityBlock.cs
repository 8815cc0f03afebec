/*
 * Activity block entity keyed per dog. The partition key is the dog's GUID and the row key is the
 * data time in sortable "s" format, so one dog's blocks share a partition ordered by time.
 */
using System;
using AlviVel.Common.Storage.TableStorage.Extensions;
using AlviVel.Common.Time;



namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public class ActivityBlock : ActivityBlockShared
    {
        public ActivityBlock(Guid dogId, UtcTime dataTime, UtcTime updateTime) : base(updateTime, dogId, dataTime)
        {
            // These checks run only after the base constructor has already received the same
            // values.
            if ((Object)dataTime == null)
            {
                throw new ArgumentNullException(nameof(dataTime), "[NullGuard] dataTime is null.");
            }
            if ((Object)updateTime == null)
            {
                throw new ArgumentNullException(nameof(updateTime), "[NullGuard] updateTime is null.");
            }
            base.PartitionKey = dogId.GuidToStringForTableStorage();
            base.RowKey = dataTime.UtcTimeToStringForTableStorage();
        }

        public ActivityBlock()
        {
        }

    }
}
