/*
 * Looks up preloaded fetch info for a monitor by its IEEE address. When a dog id is given, the
 * entry for that address and dog is preferred; otherwise the first entry for the address is used.
 * An unknown address yields Nothing.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class MonitorCache : IMonitorCache
    {
        private readonly IDictionary<MonitorCacheKey, FetchInfo> _fetchInfo;

        public MonitorCache(IDictionary<MonitorCacheKey, FetchInfo> fetchInfo)
        {
            _fetchInfo = fetchInfo;
        }

        public Maybe<FetchInfo> GetInfo(IeeeAddress ieeeAddress, Maybe<Id<Dog>> dogId)
        {
            // BT connection can't differentiate between activity and other fetches, hence the impreciseness of matching method below
            var foundKeys = _fetchInfo.Keys.Where(x => x.IeeeAddress.Equals(ieeeAddress));
            if (!foundKeys.Any()) return Maybe<FetchInfo>.Nothing;

            if (!dogId.HasValue)
            {
                // With no dog id, whichever matching key the dictionary enumerates first wins.
                return MaybeDictionary.Lookup(_fetchInfo, foundKeys.FirstOrDefault());
            }

            var foundKeyWithDogId = foundKeys.FirstOrDefault(x => x.DogId.Equals(dogId.Value)).ToMaybe();

            // A dog id that matches none of this address's keys does not give Nothing; the first
            // key found for the address is used instead.
            return MaybeDictionary.Lookup(_fetchInfo, foundKeyWithDogId.HasValue ? foundKeyWithDogId.Value : foundKeys.FirstOrDefault());
        }
    }
}
