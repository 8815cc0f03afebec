/*
 * Caches a dog's combined activity for one day, keyed on (dog id, day), with entries loaded
 * through the activity API's combined-day call and lasting for the activity cache lifespan.
 * HasValue lets callers ask whether a key has an entry, Get returns the entry or loads it, and
 * Invalidate empties the cache.
 */
using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Mobile.Models;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public class ActivityDayPageCache : IActivityDayPageCache
    {
        private readonly IActivityClientApi _activityClientApi;
        /// <summary>
        /// The key puts the dog id first, which is the opposite of the day caches beside it.
        /// </summary>
        private readonly ITimedParameterizedCache<(Id<Dog> dogId, Date day), CombinedActivityDay> _timedCache;

        public ActivityDayPageCache(ITimedCacheFactory timedCacheFactory, IActivityClientApi activityClientApi)
        {
            _activityClientApi = activityClientApi;
            _timedCache = timedCacheFactory.Create<(Id<Dog> dogId, Date day), CombinedActivityDay>(GetInner,
                TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        /// <summary>
        /// Only asks the cache about this key; the result follows whatever the timed cache counts
        /// as holding a value.
        /// </summary>
        public async Task<bool> HasValue(Dog dog, Date day)
        {
            return await _timedCache.HasValue((new Id<Dog>(dog.Id), day));
        }

        public async Task<Result<CombinedActivityDay>> Get(Dog dog, Date date)
        {
            return await _timedCache.Get((new Id<Dog>(dog.Id), date));
        }

        private async Task<Result<CombinedActivityDay>> GetInner((Id<Dog> dogId, Date day) args)
        {
            var (dogId, day) = args;
            // The API's result, success or failure, is returned as is for the cache to hold.
            return await _activityClientApi.GetCombinedActivityForADay(dogId, day);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
