/*
 * Records a user's agreement state: the user's Guid, a legacy terms flag, and three Consent values
 * for terms of use, privacy policy and marketing. The private constructor restores the BasicObject
 * part and then reads the five entries that GetObjectData writes, under the same names.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.NullGuard;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("UserAgreementsBasic")]
    public class UserAgreementsBasic : BasicObject
    {
        public UserAgreementsBasic() {}

        private UserAgreementsBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            UserId = info.GetValue<Guid>(nameof(UserId));
            LegacyTermsAgreed = info.GetValue<bool>(nameof(LegacyTermsAgreed));
            TermsOfUseAgreedTo = info.GetValue<Consent>(nameof(TermsOfUseAgreedTo));
            PrivacyPolicyUnderstood = info.GetValue<Consent>(nameof(PrivacyPolicyUnderstood));
            MarketingConsentedTo = info.GetValue<Consent>(nameof(MarketingConsentedTo));
        }

        /// <summary>
        /// Value types, so on a new instance they hold Guid.Empty and false until set.
        /// </summary>
        public Guid UserId { get; set; }
        public bool LegacyTermsAgreed { get; set; }
        
        [AllowNull]
        private Consent termsOfUseAgreedTo;

        public Consent TermsOfUseAgreedTo
        {
            get => termsOfUseAgreedTo;
            set => termsOfUseAgreedTo = value;
        }

        [AllowNull]
        private Consent privacyPolicyUnderstood;

        public Consent PrivacyPolicyUnderstood
        {
            get => privacyPolicyUnderstood;
            set => privacyPolicyUnderstood = value;
        }

        [AllowNull]
        private Consent marketingConsentedTo;

        public Consent MarketingConsentedTo
        {
            get => marketingConsentedTo;
            set => marketingConsentedTo = value;
        }

        /// <summary>
        /// Not sealed, unlike the other Basic types here, so a subclass may override it to add
        /// entries. Such an override must still call this version and must avoid the names used
        /// here, since SerializationInfo rejects duplicates.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(UserId), UserId);
            info.AddValue(nameof(LegacyTermsAgreed), LegacyTermsAgreed);
            info.AddValue(nameof(TermsOfUseAgreedTo), TermsOfUseAgreedTo);
            info.AddValue(nameof(PrivacyPolicyUnderstood), PrivacyPolicyUnderstood);
            info.AddValue(nameof(MarketingConsentedTo), MarketingConsentedTo);
            
            base.GetObjectData(info, context);
        }
    }
}
