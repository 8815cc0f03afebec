/*
 * Caches the most popular dog names from the pack client API with the shared two-minute lifetime;
 * the API call is passed as a lambda to the timed cache factory.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Connections.API.Pack;
using AlviVel.Mobile.Messaging;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Sdk.Caching;

namespace AlviVel.Mobile.UI.Services.Pack {
    public class PopularNameCache : BasePackCache<MostPopularDogNameResponseDto>, IPopularNameCache {
        public PopularNameCache(ITimedCacheFactory timedCacheFactory, IPackClientApi packClientApi) : base(packClientApi) {
            _timedCache = timedCacheFactory.Create<MostPopularDogNameResponseDto>(() => _packClientApi.GetPopularNames(), TimeToLive);
        }
    }
}
