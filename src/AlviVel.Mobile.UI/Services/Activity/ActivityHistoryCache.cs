/*
 * Caches activity history as month DTOs for a date range and a dog. Get builds the key from the
 * range and the dog's id, and a miss runs GetInner, which asks the activity API for months and
 * days between the two dates. Entries live for the activity cache lifespan. Invalidate clears
 * every range at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public class ActivityHistoryCache : IActivityHistoryCache
    {
        private readonly IActivityClientApi _activityClientApi;
        /// <summary>
        /// Keyed on the whole range and dog, so each range is fetched and expires on its own.
        /// </summary>
        private readonly ITimedParameterizedCache<(Date startDate, Date endDate, Id<Dog> dogId), IEnumerable<ActivityMonthDto>> _timedCache;

        public ActivityHistoryCache(ITimedCacheFactory timedCacheFactory, IActivityClientApi activityClientApi)
        {
            _activityClientApi = activityClientApi;
            _timedCache = timedCacheFactory.Create<(Date startDate, Date endDate, Id<Dog> dogId), IEnumerable<ActivityMonthDto>>(GetInner,
                TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        /// <summary>
        /// Two overlapping ranges, such as 1–31 March and 15 March–15 April, are two separate
        /// fetches even though they share days.
        /// </summary>
        public async Task<Result<IEnumerable<ActivityMonthDto>>> Get(Dog dog, Date startDate, Date endDate)
        {
            return await _timedCache.Get((startDate, endDate, new Id<Dog>(dog.Id)));
        }

        private async Task<Result<IEnumerable<ActivityMonthDto>>> GetInner((Date startDate, Date endDate, Id<Dog> dogId) args)
        {
            var (startDate, endDate, dogId) = args;
            // The dates are passed through unchecked, so a start after the end goes to the API as
            // given.
            return await _activityClientApi.GetActivityMonthAndDaysByDate(startDate, endDate, dogId);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
