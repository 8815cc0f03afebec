/*
 * Assembles a UserAgreementsBasic through chained With calls, each storing one value in a private
 * field and returning the same builder. Build copies the current field values into a new object,
 * so the order of the With calls does not matter and the last call for a field wins.
 */
namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using AlviVel.Common.Basic;
    using AlviVel.Common.Support;
    using AlviVel.Common.Evolution;

    using System;

    public class UserAgreementsBasicBuilder
        : IBuilder<UserAgreementsBasic>
    {
        /// <summary>
        /// Unset fields keep their defaults: Guid.Empty for the two ids, false for the legacy flag,
        /// the default value of Consent for each of the three consents and null for the two
        /// interface-typed timestamps.
        /// </summary>
        private Guid _userId = default;
        private bool _legacyTermsAgreed = default;
        private Consent _termsOfUseAgreedTo = default;
        private Consent _privacyPolicyUnderstood = default;
        private Consent _marketingConsentedTo = default;
        private Guid _id = default;
        private Interfaces.Timestamp.ITraceableTimestamp _created = default;
        private Interfaces.Timestamp.ITraceableTimestamp _modified = default;

        public UserAgreementsBasicBuilder WithUserId(Guid userId)
        {
            _userId = userId;
            return this;
        }

        /// <summary>
        /// The legacy flag is a plain bool held apart from the three Consent fields, and setting
        /// one of them leaves the others unchanged.
        /// </summary>
        public UserAgreementsBasicBuilder WithLegacyTermsAgreed(bool legacyTermsAgreed)
        {
            _legacyTermsAgreed = legacyTermsAgreed;
            return this;
        }

        public UserAgreementsBasicBuilder WithTermsOfUseAgreedTo(Consent termsOfUseAgreedTo)
        {
            _termsOfUseAgreedTo = termsOfUseAgreedTo;
            return this;
        }

        public UserAgreementsBasicBuilder WithPrivacyPolicyUnderstood(Consent privacyPolicyUnderstood)
        {
            _privacyPolicyUnderstood = privacyPolicyUnderstood;
            return this;
        }

        public UserAgreementsBasicBuilder WithMarketingConsentedTo(Consent marketingConsentedTo)
        {
            _marketingConsentedTo = marketingConsentedTo;
            return this;
        }

        public UserAgreementsBasicBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserAgreementsBasicBuilder WithCreated(Interfaces.Timestamp.ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public UserAgreementsBasicBuilder WithModified(Interfaces.Timestamp.ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        /// <summary>
        /// No consent value is checked or derived here. For example, a builder with no setters
        /// called yields an object whose UserId and Id are Guid.Empty, whose LegacyTermsAgreed is
        /// false and whose Created and Modified are null.
        /// </summary>
        public UserAgreementsBasic Build()
        {
            return new UserAgreementsBasic
            {
                UserId = _userId,
                LegacyTermsAgreed = _legacyTermsAgreed,
                TermsOfUseAgreedTo = _termsOfUseAgreedTo,
                PrivacyPolicyUnderstood = _privacyPolicyUnderstood,
                MarketingConsentedTo = _marketingConsentedTo,
                Id = _id,
                Created = _created,
                Modified = _modified
            };
        }
    }
}
