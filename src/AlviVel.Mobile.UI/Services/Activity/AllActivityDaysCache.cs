/*
 * Caches all of a dog's activity days under the dog id alone. Get returns the cached list or loads
 * it through GetInner from the activity API, HasValue checks for an entry, and Invalidate empties
 * the cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Mobile.Models;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public class AllActivityDaysCache : IAllActivityDaysCache
    {
        private readonly IActivityClientApi _activityClientApi;
        /// <summary>
        /// One entry per dog, holding every day, so it is refetched whole when it expires.
        /// </summary>
        private readonly ITimedParameterizedCache<Id<Dog>, IEnumerable<ActivityDay>> _timedCache;

        public AllActivityDaysCache(ITimedCacheFactory timedCacheFactory, IActivityClientApi activityClientApi)
        {
            _activityClientApi = activityClientApi;
            _timedCache = timedCacheFactory.Create<Id<Dog>, IEnumerable<ActivityDay>>(GetInner,
                TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        public async Task<bool> HasValue(Id<Dog> dogId)
        {
            return await _timedCache.HasValue(dogId);
        }

        public async Task<Result<IEnumerable<ActivityDay>>> Get(Id<Dog> dogId)
        {
            return await _timedCache.Get(dogId);
        }

        /// <summary>
        /// The API result is returned unchanged, failures included.
        /// </summary>
        private async Task<Result<IEnumerable<ActivityDay>>> GetInner(Id<Dog> dogId)
        {
            return await _activityClientApi.GetAllActivityDays(dogId);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
