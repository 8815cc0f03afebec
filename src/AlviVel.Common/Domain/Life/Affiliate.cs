/*
 * Affiliate is an immutable record of an affiliated party: its kind, a resource key, a display
 * name, optional partner details and an obsolete flag, on top of the id and timestamps kept by
 * DomainObject. The constructor throws ArgumentNullException for any null reference argument, so
 * the getters return the values stored at construction, and the partner-derived flags read from
 * the optional PartnerInfo. JSON reading and writing go through AffiliateJsonConverter, named on
 * the class.
 */
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Shared.Validation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using System;
using Newtonsoft.Json;

namespace AlviVel.Common.Domain.Life
{
    [JsonConverter(typeof(AffiliateJsonConverter))]
    public class Affiliate : DomainObject, IValidatable
    {
        /// <summary>
        /// The base(id, created, modified) call runs before the body, so DomainObject's constructor
        /// receives created and modified before they are checked for null here.
        /// </summary>
        public Affiliate(
            Guid id,
            ITraceableTimestamp created,
            ITraceableTimestamp modified,
            AffiliateKind kind,
            IdentifierString resourceKey,
            NonEmptyString displayName,
            Maybe<PartnerInfo> partnerInfo,
            bool isObsolete)
            : base(id, created, modified)
        {
            if (created == null)
            {
                throw new ArgumentNullException(nameof(created), "[NullGuard] created is null.");
            }

            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified), "[NullGuard] modified is null.");
            }

            if (kind == null)
            {
                throw new ArgumentNullException(nameof(kind), "[NullGuard] kind is null.");
            }

            if (resourceKey == null)
            {
                throw new ArgumentNullException(nameof(resourceKey), "[NullGuard] resourceKey is null.");
            }

            if (displayName == null)
            {
                throw new ArgumentNullException(nameof(displayName), "[NullGuard] displayName is null.");
            }

            if (partnerInfo == null)
            {
                throw new ArgumentNullException(nameof(partnerInfo), "[NullGuard] partnerInfo is null.");
            }

            // An empty Maybe is accepted for partnerInfo and marks a non-partner; only a null
            // Maybe is rejected above.
            kind_ = kind;
            resourceKey_ = resourceKey;
            displayName_ = displayName;
            partnerInfo_ = partnerInfo;
            IsObsolete = isObsolete;
        }
        
        private readonly AffiliateKind kind_;
        
        public AffiliateKind Kind
        {
            get
            {
                return kind_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Life.AffiliateKind AlviVel.Common.Domain.Life.Affiliate::Kind()' is null.");
            }
        }

        private readonly IdentifierString resourceKey_;
        
        public IdentifierString ResourceKey
        {
            get
            {
                return resourceKey_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.IdentifierString AlviVel.Common.Domain.Life.Affiliate::ResourceKey()' is null.");
            }
        }

        private readonly NonEmptyString displayName_;
        
        public NonEmptyString DisplayName
        {
            get
            {
                return displayName_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Domain.Life.Affiliate::DisplayName()' is null.");
            }
        }

        private readonly Maybe<PartnerInfo> partnerInfo_;
        
        public Maybe<PartnerInfo> PartnerInfo
        {
            get
            {
                return partnerInfo_ ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.PartnerInfo> AlviVel.Common.Domain.Life.Affiliate::PartnerInfo()' is null.");
            }
        }
        
        public bool IsObsolete { get; }
        
        /// <summary>
        /// True exactly when partner details were supplied; an empty PartnerInfo means the
        /// affiliate is not a partner.
        /// </summary>
        public bool IsPartner => PartnerInfo.HasValue;
        
        /// <summary>
        /// The &amp;&amp; short-circuits, so PartnerInfo.Value is read only when a value is
        /// present; a non-partner yields false without touching Value.
        /// </summary>
        public bool SponsorsNewSignUps => IsPartner && PartnerInfo.Value.SponsorsNewSignUps;

        /// <summary>
        /// The text form is built by Stringify.Class from this instance, and a null result throws
        /// InvalidOperationException.
        /// </summary>
        public override string ToString()
        {
            return Stringify.Class(this)
                ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Domain.Life.Affiliate::ToString()' is null.");
        }

        /// <summary>
        /// Always true here; it is virtual so a subclass can supply its own rule, and marked
        /// JsonIgnore so Json.NET's attribute-based serialisation leaves it out.
        /// </summary>
        [JsonIgnore]
        public virtual bool IsValid => true;
    }
}
