/*
 * Records a user's three consents, the owning user's id and a legacy terms flag in an immutable
 * domain object. The constructor refuses a null consent. Equality and hashing both rest on the
 * object's own Id, so agreements with the same Id compare equal whatever their consents.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;

namespace AlviVel.Common.Domain
{
    public class UserAgreements : DomainObject, IEquatable<UserAgreements>
    {
        private readonly Consent termsOfUseAgreedTo;
        private readonly Consent privacyPolicyUnderstood;
        private readonly Consent marketingConsentedTo;

        public UserAgreements(Guid id, [NotNull] ITraceableTimestamp created, [NotNull] ITraceableTimestamp modified, 
            Guid userId, bool legacyTermsAgreed, [NotNull] Consent termsOfUseAgreedTo,
            [NotNull] Consent privacyPolicyUnderstood, [NotNull] Consent marketingConsentedTo) : base(id, created, modified)
        {
            this.UserId = userId;
            this.LegacyTermsAgreed = legacyTermsAgreed;
            // Each consent is checked as it is assigned, so a null one throws
            // ArgumentNullException naming that parameter and no object is created.
            this.termsOfUseAgreedTo = termsOfUseAgreedTo ?? throw new ArgumentNullException(nameof(termsOfUseAgreedTo));
            this.privacyPolicyUnderstood = privacyPolicyUnderstood ?? throw new ArgumentNullException(nameof(privacyPolicyUnderstood));
            this.marketingConsentedTo = marketingConsentedTo ?? throw new ArgumentNullException(nameof(marketingConsentedTo));
        }
        
        /// <summary>
        /// Id of the owning user, distinct from this object's own Id; it plays no part in equality.
        /// </summary>
        public Guid UserId { get; }

        public bool LegacyTermsAgreed { get; }

        public Consent TermsOfUseAgreedTo => this.termsOfUseAgreedTo;

        public Consent PrivacyPolicyUnderstood => this.privacyPolicyUnderstood;

        public Consent MarketingConsentedTo => this.marketingConsentedTo;
        
        #region Overrides of Object

        /// <inheritdoc />
        public bool Equals([NotNull] UserAgreements other)
        {
            // The reference check comes first, so comparing an instance with itself returns true
            // without reading Id; null then returns false.
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            return other.Id.Equals(this.Id);
        }

        /// <inheritdoc />
        public override bool Equals([NotNull] object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            // Null throws here, while an object that is not a UserAgreements turns into null
            // through the as cast and returns false.
            return this.Equals(obj as UserAgreements);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Like Equals, the hash rests on the id alone (the base hash).
            var hashCode = 136578499;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            return hashCode;
        }

        #endregion
    }
}
