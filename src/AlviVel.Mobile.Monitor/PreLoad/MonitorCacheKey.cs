/*
 * Dictionary key made of an IEEE address and a dog id. Two keys are equal when both parts are
 * equal, so each monitor-and-dog pair holds one entry.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    public class MonitorCacheKey
    {
        public MonitorCacheKey(IeeeAddress ieeeAddress, Id<Dog> dogId)
        {
            IeeeAddress = ieeeAddress;
            DogId = dogId;
        }

        public IeeeAddress IeeeAddress { get; }
        public Id<Dog> DogId { get; }

        public override bool Equals(object obj)
        {
            var key = (MonitorCacheKey)obj;

            return key.IeeeAddress.Equals(IeeeAddress) && key.DogId.Equals(DogId);
        }

        public override int GetHashCode()
        {
            // Summing both parts keeps equal keys on equal hashes. The sum wraps on overflow in
            // C#'s default unchecked context.
            return IeeeAddress.GetHashCode() + DogId.GetHashCode();
        }
    }
}
