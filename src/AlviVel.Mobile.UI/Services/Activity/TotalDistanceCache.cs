/*
 * Caches the total distance a dog covered between two dates, fetched from the activity API.
 * Lookups go through a timed cache keyed by the start date, end date and dog id, which is given
 * GetInner as its loader and an activity-specific lifespan. Invalidate passes straight through to
 * that cache.
 */
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Identification;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Mobile.Caching;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;

namespace AlviVel.Mobile.UI.Services.Activity
{
	public class TotalDistanceCache : ITotalDistanceCache, IInvalidatableCache
	{
		private readonly IActivityClientApi _activityClientApi;
		private readonly ITimedParameterizedCache<(Date startDate, Date endDate, Id<Dog> dogId), TotalDistance> _timedCache;

		public TotalDistanceCache(ITimedCacheFactory timedCacheFactory, IActivityClientApi activityClientApi)
		{
			_activityClientApi = activityClientApi;
			// GetInner is handed over as the loader, so the timed cache decides when the activity
			// API is actually called.
			_timedCache = timedCacheFactory
				.Create<(Date startDate, Date endDate, Id<Dog> dogId), TotalDistance>(GetInner,
					TimingConfiguration.Activity.ActivityCacheLifespan);
		}

		public async Task<Result<TotalDistance>> Get(Date startDate, Date endDate, Id<Dog> dogId)
		{
			return await _timedCache.Get((startDate, endDate, dogId));
		}
		
		private async Task<Result<TotalDistance>> GetInner((Date startDate, Date endDate, Id<Dog> dogId) args)
		{
			// Unpacks the cache key so the API receives the three values as separate arguments, in
			// start, end and dog order.
			var (startDate, endDate, dogId) = args;
			return await _activityClientApi.GetTotalDistance(startDate, endDate, dogId);
		}

		public async Task Invalidate()
		{
			await _timedCache.Invalidate();
		}
	}
}
