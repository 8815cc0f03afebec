/*
 * Models a pairing request. DogPairRequest pairs a dog id with a polymorphic PairRequest, and that
 * request is serialised through PairRequestJsonConverter. LocationPairRequest is the only subtype
 * registered there, under the name "Location".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Identification;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Monitors.Pairing
{
    public class PairRequest
    {
    }

    public class PairRequestJsonConverter : PolymorphicJsonConverter<PairRequest>
    {
        /// <summary>
        /// Unlike the PairError converter, reading this fallback throws ArgumentException.
        /// </summary>
        protected override PairRequest Fallback => throw new ArgumentException("Pair request did not match known type");
        protected override Dictionary<Type, string> TypeNames { get; } = new Dictionary<Type, string>()
        {
            [typeof(LocationPairRequest)] = "Location",
        };
    }

    public class LocationPairRequest : PairRequest
    {
        /// <summary>
        /// The serial number must be non-null.
        /// </summary>
        public LocationPairRequest(string serialNumber) { SerialNumber = serialNumber ?? throw new ArgumentNullException(nameof(serialNumber)); }
        public string SerialNumber { get; }
    }

    public class DogPairRequest
    {
        /// <summary>
        /// Both the dog id and the request must be non-null.
        /// </summary>
        public DogPairRequest(Id<Domain.Dog> dogId, PairRequest pairRequest) { DogId = dogId ?? throw new ArgumentNullException(nameof(dogId)); PairRequest = pairRequest ?? throw new ArgumentNullException(nameof(pairRequest)); }
        public Id<Domain.Dog> DogId { get; }
        [JsonConverter(typeof(PairRequestJsonConverter))]
        public PairRequest PairRequest { get; }
    }
}
