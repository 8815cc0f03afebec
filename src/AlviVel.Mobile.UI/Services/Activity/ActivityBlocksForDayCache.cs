/*
 * Caches a dog's activity blocks for one date. Get turns the dog into its id and asks a timed
 * cache keyed on (date, dog id). When that cache has no live entry, it runs GetInner, which
 * fetches the blocks from the activity API. Entries last for the activity cache lifespan, and
 * Invalidate drops them.
 */
using System.Collections.Generic;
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
    public class ActivityBlocksForDayCache : IActivityBlocksForDayCache
    {
        private readonly IActivityClientApi _activityClientApi;
        /// <summary>
        /// Each (date, dog id) pair is a separate entry, so two dates of the same dog are fetched
        /// and expire apart.
        /// </summary>
        private readonly ITimedParameterizedCache<(Date date, Id<Dog> dogId), IEnumerable<ActivityBlock>> _timedCache;

        public ActivityBlocksForDayCache(ITimedCacheFactory timedCacheFactory, IActivityClientApi activityClientApi)
        {
            _activityClientApi = activityClientApi;
            // GetInner is the loader the cache calls for a key it does not hold.
            _timedCache = timedCacheFactory.Create<(Date date, Id<Dog> dogId), IEnumerable<ActivityBlock>>(GetInner,
                TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        public async Task<Result<IEnumerable<ActivityBlock>>> Get(Date date, Dog dog)
        {
            return await _timedCache.Get((date, new Id<Dog>(dog.Id)));
        }

        /// <summary>
        /// The tuple is unpacked to match the API's (dog id, date) argument order.
        /// </summary>
        private async Task<Result<IEnumerable<ActivityBlock>>> GetInner((Date date, Id<Dog> dogId) args)
        {
            var (date, dogId) = args;
            return await _activityClientApi.GetActivityBlocksForADay(dogId, date);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
