/*
 * Supplies a UserAgreementsBasic in which every agreement is accepted: the legacy terms flag is
 * true and the three Consent values are marked true.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class UserAgreementsBasicFactory
    {
        public static UserAgreementsBasic AllAgreed
        {
            get
            {
                // One timestamp is read and reused, so Created, Modified and all three consents
                // share the same instant, taken from timestamp.At.
                var timestamp = TraceableTimestampFactory.ByAppAnHourAgo;
                
                return new UserAgreementsBasic
                {
                    Id = Guid.NewGuid(),
                    UserId = Guid.NewGuid(),
                    Created = timestamp,
                    Modified = timestamp,
                    LegacyTermsAgreed = true,
                    MarketingConsentedTo = new Consent(timestamp.At, true),
                    PrivacyPolicyUnderstood = new Consent(timestamp.At, true),
                    TermsOfUseAgreedTo = new Consent(timestamp.At, true)
                };
            }
        }
    }
}
