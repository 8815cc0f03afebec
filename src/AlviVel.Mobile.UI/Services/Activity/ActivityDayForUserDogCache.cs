/*
 * Caches one activity day per (date, dog id). A miss runs GetInner, which asks the API for days
 * from that date to the same date and keeps only the day whose date matches. API failures are
 * passed on unchanged, and an answer without that day becomes an IdNotFound failure. Invalidate
 * empties the cache.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Error.Errors;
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
    public class ActivityDayForUserDogCache : IActivityDayForUserDogCache
    {
        private readonly IActivityClientApi _activityClientApi;
        private readonly ITimedParameterizedCache<(Date date, Id<Dog> dogId), ActivityDay> _timedCache;

        public ActivityDayForUserDogCache(ITimedCacheFactory timedCacheFactory, IActivityClientApi activityClientApi)
        {
            _activityClientApi = activityClientApi;
            _timedCache = timedCacheFactory.Create<(Date date, Id<Dog> dogId), ActivityDay>(GetInner,
                TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        public async Task<Result<ActivityDay>> Get(Date date, Dog dog)
        {
            return await _timedCache.Get((date, new Id<Dog>(dog.Id)));
        }

        /// <summary>
        /// Asks for the one-day range; a day the service has no record of is a failure.
        /// </summary>
        private async Task<Result<ActivityDay>> GetInner((Date date, Id<Dog> dogId) args)
        {
            var (date, dogId) = args;
            // Passing the date as both start and end limits the request to a single day.
            var result = await _activityClientApi.GetActivityDays(date, date, dogId);

            // The API's error is carried into a result of the narrower type.
            if (!result.Succeeded)
                return Result<ActivityDay>.Failure(result.Error.Value);

            // The first returned day whose Date equals the requested one is used; any other days
            // returned are ignored.
            var day = result.Data.Value.FirstOrDefault(d => Equals(d.Date, date));

            return day != null
                ? Result<ActivityDay>.Success(day)
                : Result<ActivityDay>.Failure(ApiErrors.IdNotFound);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
