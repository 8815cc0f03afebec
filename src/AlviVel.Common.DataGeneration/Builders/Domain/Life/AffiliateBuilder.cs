/*
 * Builds an Affiliate fluently: each With method stores one value and returns this for chaining,
 * and Build passes all eight stored values to the Affiliate constructor without checking them.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain.Life
{
    public class AffiliateBuilder : IBuilder<Affiliate>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private AffiliateKind _kind;
        /// <summary>
        /// _resourceKey and _displayName use wrapped string types, so any rules those types enforce
        /// apply when the values are created, before they reach this builder.
        /// </summary>
        private IdentifierString _resourceKey;
        private NonEmptyString _displayName;
        /// <summary>
        /// The partner details are optional; PartnerInfoBuilder in this document produces the value
        /// to wrap in a Maybe.
        /// </summary>
        private Maybe<PartnerInfo> _partnerInfo;
        private bool _isObsolete;

        public AffiliateBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public AffiliateBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public AffiliateBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public AffiliateBuilder WithKind(AffiliateKind kind)
        {
            _kind = kind;
            return this;
        }

        public AffiliateBuilder WithResourceKey(IdentifierString resourceKey)
        {
            _resourceKey = resourceKey;
            return this;
        }

        public AffiliateBuilder WithDisplayName(NonEmptyString displayName)
        {
            _displayName = displayName;
            return this;
        }

        public AffiliateBuilder WithPartnerInfo(Maybe<PartnerInfo> partnerInfo)
        {
            _partnerInfo = partnerInfo;
            return this;
        }

        public AffiliateBuilder WithIsObsolete(bool isObsolete)
        {
            _isObsolete = isObsolete;
            return this;
        }

        /// <summary>
        /// Each call builds a new Affiliate from the current fields, so one builder can produce
        /// several affiliates that differ by the fields changed between calls.
        /// </summary>
        public Affiliate Build()
            => new Affiliate(_id, _created, _modified, _kind, _resourceKey, _displayName, _partnerInfo, _isObsolete);
    }
}
