/*
 * A placeholder affiliate that the JSON converter builds for an Id with no hardcoded match. It
 * keeps the Id and fills every other value with fixed defaults. Because its kind is Insurer, it
 * counts toward the one-insurer limit in Affiliations.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life
{
    internal sealed class DeserialisedUnrecognisedAffiliate : Affiliate
    {
        /// <summary>
        /// One shared timestamp is used for both created and modified.
        /// </summary>
        private static readonly TraceableTimestamp Timestamp = new TraceableTimestamp(ApplicationComponent.Undefined, UtcTime.Undefined);

        internal DeserialisedUnrecognisedAffiliate(Guid id) 
            : base(id, Timestamp, Timestamp, AffiliateKind.Insurer, new IdentifierString("UnknownResource"), new NonEmptyString(nameof(DeserialisedUnrecognisedAffiliate)), Maybe<Common.Domain.Life.PartnerInfo>.Nothing, false)
        {
        }
        
        /// <summary>
        /// JsonIgnore keeps IsValid out of serialised output.
        /// </summary>
        [JsonIgnore]
        public override bool IsValid => false;
    }
}
