/*
 * Runs an update function through a TrackingUpdater for a user and asynchronously returns the
 * resulting Update of a domain object.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.Domain
{
    public interface IDomainUpdater
    {
        Task<Update<T>> PerformUpdate<T>(
            Guid userId, Func<TrackingUpdater, Update<T>> domainUpdater)
            where T : DomainObject;
    }
}
