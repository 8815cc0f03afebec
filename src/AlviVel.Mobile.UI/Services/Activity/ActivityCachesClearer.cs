/*
 * Gathers the six activity caches into one array and empties them all at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Monitor.PostProcessing;

namespace AlviVel.Mobile.UI.Services.Activity
{
    /// <summary>
    /// Empties every activity cache, so activity shown after a fetch or sign-out comes from the server.
    /// </summary>
    public class ActivityCachesClearer : IActivityCachesClearer
    {
        private readonly IEnumerable<IInvalidatableCache> _caches;

        public ActivityCachesClearer(
            IActivityDayForUserDogCache activityDayForUserDogCache,
            IActivityBlocksForDayCache activityBlocksForDayCache,
            IActivityHistoryCache activityHistoryCache,
            IAllActivityDaysCache allActivityDaysCache,
            ITotalDistanceCache totalDistanceCache,
            IActivityDayPageCache activityDayPageCache)
        {
            // A new activity cache is only cleared here if it is added to this array and to the
            // constructor.
            _caches = new IInvalidatableCache[]
            {
                activityDayForUserDogCache,
                activityBlocksForDayCache,
                activityHistoryCache,
                allActivityDaysCache,
                totalDistanceCache,
                activityDayPageCache
            };
        }

        public async Task Invalidate()
        {
            // All invalidations start together, and the returned task completes once every one has
            // finished; a fault in any of them faults that task.
            await Task.WhenAll(_caches.Select(cache => cache.Invalidate()));
        }
    }
}
