/*
 * Stores a last-updated UTC time for a pair of property and parent Guids.
 */
using AlviVel.Common.Time;
using System;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Occurrence
{
    public interface IOccurrenceLastUpdatedStore
    {
        Task StoreLastUpdated(Guid propertyId, Guid parentId, UtcTime lastUpdated);
    }
}
