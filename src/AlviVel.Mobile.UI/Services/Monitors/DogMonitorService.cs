/*
 * Gets a dog's attached monitor through a timed cache keyed by dog id, with the monitor API call
 * as the cache's loader. Attach, detach, transfer and replace requests go straight to the API.
 * Each change that succeeds invalidates the cache, so the next lookup reloads from the API instead
 * of returning the monitor from before the change. A failed change leaves the cache as it was.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Monitors;
using AlviVel.Common.Monitors.Pairing;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Monitors;
using AlviVel.Sdk.Caching;
using AlviVel.Sdk.Configuration;

namespace AlviVel.Mobile.UI.Services.Monitors {
    public class DogMonitorService : IDogMonitorService {
        private readonly IMonitorClientApi _monitorClientApi;
        private readonly ITimedParameterizedCache<Guid, Maybe<DogMonitor>> _timedCache;

        public DogMonitorService(IMonitorClientApi monitorClientApi, ITimedCacheFactory timedCacheFactory) {
            _monitorClientApi = monitorClientApi;
            // GetInner is the loader the cache calls for a dog id, and the entry lifespan comes
            // from the shared timing configuration.
            _timedCache = timedCacheFactory.Create<Guid, Maybe<DogMonitor>>(GetInner, TimingConfiguration.Monitors.MonitorCacheLifespan);
        }

        public async Task<Result<Maybe<DogMonitor>>> GetMonitor(Guid dogId) {
            return await _timedCache.Get(dogId);
        }

        public async Task<Result<Maybe<DogMonitor>>> GetMonitorFresh(Guid dogId) {
            // Invalidate takes no key, so every cached dog is dropped, not only this one, before
            // the reload.
            await InvalidateCache();
            return await GetMonitor(dogId);
        }

        public async Task<Result<PairResponse>> Attach(Guid dogId, PairRequest pairRequest) {
            var result = await _monitorClientApi.Attach(dogId, pairRequest);
            if(result.Succeeded) await InvalidateCache();
            return result;
        }

        public async Task<Result> Detach(Guid dogId) {
            var result = await _monitorClientApi.Detach(dogId);
            if(result.Succeeded) await InvalidateCache();
            return result;
        }

        public async Task<Result<PairResponse>> Transfer(Guid fromDogId, Guid toDogId) {
            // A transfer changes two dogs at once, and the keyless invalidation covers both.
            var result = await _monitorClientApi.Transfer(fromDogId, toDogId);
            if (result.Succeeded) await InvalidateCache();
            return result;
        }

        public async Task<Result<PairResponse>> Replace(Guid dogId, PairRequest pairRequest) {
            var result = await _monitorClientApi.Replace(dogId, pairRequest);
            if(result.Succeeded) await InvalidateCache();
            return result;
        }


        private async Task<Result<Maybe<DogMonitor>>> GetInner(Guid dogId) {
            return await _monitorClientApi.GetMonitor(dogId);
        }

        public async Task InvalidateCache() {
            await _timedCache.Invalidate();
        }
    }
}
