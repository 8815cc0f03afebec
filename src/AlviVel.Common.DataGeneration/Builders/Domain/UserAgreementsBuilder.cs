/*
 * Builds UserAgreements fluently: each With method stores one value and returns this, and Build
 * passes the eight stored values to the UserAgreements constructor. The result is what
 * UserBuilder.WithAgreements takes.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class UserAgreementsBuilder : IBuilder<UserAgreements>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        /// <summary>
        /// The builder does not tie _userId to any User, so a test must set it to match the user it
        /// builds; unset, it is Guid.Empty.
        /// </summary>
        private Guid _userId;
        /// <summary>
        /// The legacy flag is a bool separate from the three Consent values and defaults to false;
        /// the builder does not reconcile it with them.
        /// </summary>
        private bool _legacyTermsAgreed;
        private Consent _termsOfUseAgreedTo;
        private Consent _privacyPolicyUnderstood;
        private Consent _marketingConsentedTo;

        public UserAgreementsBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserAgreementsBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public UserAgreementsBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public UserAgreementsBuilder WithUserId(Guid userId)
        {
            _userId = userId;
            return this;
        }

        public UserAgreementsBuilder WithLegacyTermsAgreed(bool legacyTermsAgreed)
        {
            _legacyTermsAgreed = legacyTermsAgreed;
            return this;
        }

        public UserAgreementsBuilder WithTermsOfUseAgreedTo(Consent termsOfUseAgreedTo)
        {
            _termsOfUseAgreedTo = termsOfUseAgreedTo;
            return this;
        }

        public UserAgreementsBuilder WithPrivacyPolicyUnderstood(Consent privacyPolicyUnderstood)
        {
            _privacyPolicyUnderstood = privacyPolicyUnderstood;
            return this;
        }

        public UserAgreementsBuilder WithMarketingConsentedTo(Consent marketingConsentedTo)
        {
            _marketingConsentedTo = marketingConsentedTo;
            return this;
        }

        /// <summary>
        /// The three Consent values are of the same type, so swapping them here would compile; keep
        /// their order aligned with the constructor.
        /// </summary>
        public UserAgreements Build()
            => new UserAgreements(_id, _created, _modified, _userId, _legacyTermsAgreed, _termsOfUseAgreedTo,
                _privacyPolicyUnderstood, _marketingConsentedTo);
    }
}
