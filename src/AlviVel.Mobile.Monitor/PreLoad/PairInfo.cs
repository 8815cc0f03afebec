/*
 * Holds what a pairing works with: a monitor id, a connection key, and a map from address-and-dog
 * keys to dog models. Owner resolves which dog an IEEE address belongs to.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    public class PairInfo : IPairInfo
    {
        private readonly IDictionary<MonitorCacheKey, Dog> _owners;

        public PairInfo(Id<Common.Domain.Monitor> monitorId, MonitorConnectionKey monitorConnectionKey, IDictionary<MonitorCacheKey, Dog> owners)
        {
            MonitorId = monitorId;
            MonitorConnectionKey = monitorConnectionKey;
            _owners = owners;
        }

        public Id<Common.Domain.Monitor> MonitorId { get; }
        public MonitorConnectionKey MonitorConnectionKey { get; }

        /// <summary>
        /// A dog id is always required here. If no key for the address carries that dog, the dog
        /// under the first key found for the address is returned, so a mismatched id still yields a
        /// dog.
        /// </summary>
        public Maybe<Dog> Owner(IeeeAddress ieeeAddress, Id<Dog> dogId)
        {
            var foundKeys = _owners.Keys.Where(x => x.IeeeAddress.Equals(ieeeAddress));
            if (!foundKeys.Any()) return Maybe<Dog>.Nothing;

            var foundKeyWithDogId = foundKeys.FirstOrDefault(x => x.DogId.Equals(dogId)).ToMaybe();

            return MaybeDictionary.Lookup(_owners, foundKeyWithDogId.HasValue ? foundKeyWithDogId.Value : foundKeys.FirstOrDefault());
        }
    }
}
