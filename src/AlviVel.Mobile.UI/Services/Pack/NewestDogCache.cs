/*
 * Caches the newest dogs from the pack client API with the shared two-minute lifetime; the API
 * call is passed as a lambda to the timed cache factory rather than made here.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Pack;
using AlviVel.Mobile.Messaging;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Sdk.Caching;

namespace AlviVel.Mobile.UI.Services.Pack {
    public class NewestDogCache : BasePackCache<NewestDogResponseDto>, INewestDogCache {
        public NewestDogCache(ITimedCacheFactory timedCacheFactory, IPackClientApi packClientApi) : base(packClientApi) {
            _timedCache = timedCacheFactory.Create<NewestDogResponseDto>(() => _packClientApi.GetNewestDogs(),
                TimeToLive);
        }
    }
}
