/*
 * Tries to record the last-updated UTC time of a class property under a parent Guid.
 */
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using System;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Occurrence
{
    public interface IOccurrenceLastUpdatedService
    {
        Task TrySaveLastUpdated(ClassProperty property, Guid parentId, UtcTime time);
    }
}
