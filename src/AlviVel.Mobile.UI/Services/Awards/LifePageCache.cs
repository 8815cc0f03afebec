/*
 * Caches the award points page per dog id, loading it from the award API when the cache has no
 * live entry. It uses the activity cache lifespan, and Invalidate drops every entry.
 */
using System;
using System.Threading.Tasks;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;

namespace AlviVel.Mobile.UI.Services.Awards
{
    public class LifePageCache : ILifePageCache
    {
        private readonly IAwardClientApi _awardClientApi;
        /// <summary>
        /// The value is a Maybe, so a successful load may hold no page and that empty answer is
        /// cached like any other.
        /// </summary>
        private readonly ITimedParameterizedCache<Guid, Maybe<LifePageDto>> _timedCache;

        public LifePageCache(ITimedCacheFactory timedCacheFactory, IAwardClientApi awardClientApi)
        {
            _awardClientApi = awardClientApi;
            _timedCache = timedCacheFactory.Create<Guid, Maybe<LifePageDto>>(GetInner, TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        public async Task<Result<Maybe<LifePageDto>>> Get(Guid dogId)
        {
            return await _timedCache.Get(dogId);
        }

        private async Task<Result<Maybe<LifePageDto>>> GetInner(Guid dogId)
        {
            // The life page is filled from the API's points page call.
            return await _awardClientApi.GetPointsPage(dogId);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
