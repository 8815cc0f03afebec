/*
 * Groups the newest-dog, popular-name and popular-breed caches behind one statistics interface,
 * and each getter forwards to the matching cache. StatisticsCacheIsComplete reports whether all
 * three caches hold a value. Invalidate clears all three together and is also called by the
 * PackAreaCache base on dog profile and app lifecycle messages.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Messaging;
using AlviVel.PackArea.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.Services.Pack {
    public class StatisticsCache : PackAreaCache, IStatisticsCache {
        private readonly IPopularNameCache _popularNameCache;
        private readonly IPopularBreedCache _popularBreedCache;
        private readonly INewestDogCache _newestDogCache;

        public StatisticsCache(
            INewestDogCache newestDogCache,
            IPopularNameCache popularNameCache,
            IPopularBreedCache popularBreedCache,
            IMessenger messenger)
            :base(messenger) {
            _popularNameCache = popularNameCache;
            _popularBreedCache = popularBreedCache;
            _newestDogCache = newestDogCache;
        }

        public Task<Result<NewestDogResponseDto>> GetNewestDogs() => _newestDogCache.Get();

        public Task<Result<MostPopularDogNameResponseDto>> GetPopularNames() => _popularNameCache.Get();

        public Task<Result<MostPopularDogBreedsResponseDto>> GetPopularBreeds() => _popularBreedCache.Get();

        /// <summary>
        /// The checks stop at the first cache without a value; for example, an empty newest-dog
        /// cache returns false without querying the other two.
        /// </summary>
        public async Task<bool> StatisticsCacheIsComplete() {
            var hasValues = await _newestDogCache.HasValue();
            if (hasValues) {
                hasValues = await _popularBreedCache.HasValue();
            }

            if (hasValues) {
                hasValues = await _popularNameCache.HasValue();
            }

            return hasValues;
        }

        /// <summary>
        /// The three invalidations run one after another, and each is awaited before the next
        /// starts.
        /// </summary>
        public override async Task Invalidate() {
            await _newestDogCache.Invalidate();
            await _popularBreedCache.Invalidate();
            await _popularNameCache.Invalidate();
        }
    }
}
