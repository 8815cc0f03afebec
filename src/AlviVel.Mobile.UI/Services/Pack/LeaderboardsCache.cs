/*
 * Serves leaderboard responses from a timed cache keyed by filter range, which loads entries
 * through the pack client API. Get and HasValue pass a range to the cache, the cache calls
 * GetInner when it needs data, and Invalidate empties it both on request and when a purchase
 * completes.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Pack;
using AlviVel.Mobile.Messaging;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Sdk.Caching;

namespace AlviVel.Mobile.UI.Services.Pack {
    /// <summary>
    /// One cached leaderboard per filter range; invalidation drops every range at once.
    /// </summary>
    public class LeaderboardsCache : PackAreaCache, ILeaderboardCache {
        private readonly IPackClientApi _packClientApi;
        /// <summary>
        /// Static, so every instance hands the same two-minute lifetime to the cache factory.
        /// </summary>
        private static readonly TimePeriod _timeToLive = TimePeriod.FromMinutes(2);
        private readonly ITimedParameterizedCache<PackFilterRange,LeaderboardResponseDto> _timedParameterizedCache;

        public LeaderboardsCache(IMessenger messenger, IPackClientApi packClientApi, ITimedCacheFactory timedCacheFactory)
            : base(messenger) {
            _packClientApi = packClientApi;
            // GetInner is given to the factory as the loader, so the API is reached only through
            // the cache.
            _timedParameterizedCache = timedCacheFactory.Create<PackFilterRange, LeaderboardResponseDto>(GetInner, _timeToLive);
            // A completed purchase can change standings, so all cached leaderboards are dropped.
            messenger.Subscribe<PurchaseCompleteMessage>(this, async (subscriber, message) => await Invalidate());
        }

        public override async Task Invalidate() {
            await _timedParameterizedCache.Invalidate();
        }

        /// <summary>
        /// Passes the range straight to the cache, which decides whether GetInner runs.
        /// </summary>
        public async Task<Result<LeaderboardResponseDto>> Get(PackFilterRange packFilterRange) {
            return await _timedParameterizedCache.Get(packFilterRange);
        }

        /// <summary>
        /// Defaults to ThisWeek when no range is given.
        /// </summary>
        public async Task<bool> HasValue(PackFilterRange packFilterRange = PackFilterRange.Week) {
            return await _timedParameterizedCache.HasValue(packFilterRange);
        }

        /// <summary>
        /// The loader called by the cache; the range goes unchanged to GetLeaderboards and its
        /// Result is returned as is.
        /// </summary>
        private async Task<Result<LeaderboardResponseDto>> GetInner(PackFilterRange packFilterRange) {
            return await _packClientApi.GetLeaderboards(packFilterRange);
        }
    }
}
