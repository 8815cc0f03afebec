/*
 * Builds occurrence creation records for a user from a syncable parent and an updater function
 * that produces an Update of that parent through a TrackingUpdater. The records' data is typed as
 * object.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DataSync
{
    public interface IOccurrenceCreationRecordCreator
    {
        List<OccurrenceCreationRecord<object>> CreateListOccurrenceCreationRecord<TParent>(
            Guid userId,
            TParent parent,
            Func<TParent, TrackingUpdater, Update<TParent>> updater)
            where TParent : ISyncable;
    }
}
