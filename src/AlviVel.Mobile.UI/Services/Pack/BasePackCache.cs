/*
 * Base for pack area caches that forward Get, HasValue and Invalidate to a timed cache. The base
 * never creates that cache itself: each subclass must assign _timedCache in its constructor,
 * usually with a call on the pack client API stored here, before any of these methods is used.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Pack;
using AlviVel.Sdk.Caching;

namespace AlviVel.Mobile.UI.Services.Pack {
    public abstract class BasePackCache<T> : IBasePackCache<T>, IInvalidatableCache {
        protected ITimedCache<T> _timedCache;
        protected readonly IPackClientApi _packClientApi;
        /// <summary>
        /// Shared two-minute lifetime that each subclass passes to the timed cache factory.
        /// </summary>
        protected static TimePeriod TimeToLive = TimePeriod.FromMinutes(2);
        
        protected BasePackCache(IPackClientApi packClientApi) {
            _packClientApi = packClientApi;
        }

        public async Task<Result<T>> Get() {
            return await _timedCache.Get();
        }

        public async Task<bool> HasValue() {
            return await _timedCache.HasValue();
        }

        public async Task Invalidate() {
            await _timedCache.Invalidate();
        }
    }
}
