/*
 * Caches the badge page per dog id, loading it from the badge API on a miss. Entries last for the
 * activity cache lifespan, and Invalidate empties the cache.
 */
using System;
using System.Threading.Tasks;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Connections.API.Badge;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;

namespace AlviVel.Mobile.UI.Services.Badge
{
    public class BadgesPageCache : IBadgesPageCache
    {
        private readonly IBadgeClientApi _badgeClientApi;
        /// <summary>
        /// One entry per dog id; a Guid key here, not Id&lt;Dog&gt;.
        /// </summary>
        private readonly ITimedParameterizedCache<Guid, BadgePageDto> _timedCache;

        public BadgesPageCache(ITimedCacheFactory timedCacheFactory, IBadgeClientApi badgeClientApi)
        {
            _badgeClientApi = badgeClientApi;
            _timedCache = timedCacheFactory.Create<Guid, BadgePageDto>(GetInner, TimingConfiguration.Activity.ActivityCacheLifespan);
        }

        public async Task<Result<BadgePageDto>> GetBadgePage(Guid dogId)
        {
            return await _timedCache.Get(dogId);
        }

        private async Task<Result<BadgePageDto>> GetInner(Guid dogId)
        {
            // The API result is returned unchanged, so the cache receives failures as well as
            // pages.
            return await _badgeClientApi.GetBadgePage(dogId);
        }

        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
