/*
 * Creates UserAgreements for tests in which the legacy terms are agreed and all three consents
 * were given an hour ago, with fresh Guids for both the record and its user.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class UserAgreementsFactory
    {
        public static UserAgreements AllAgreedAnHourAgo =>
            GetBuilder().Build();

        /// <summary>
        /// Each consent comes from a separate ConsentFactory read, and Created and Modified come
        /// from separate clock reads, so these times may differ slightly.
        /// </summary>
        public static UserAgreementsBuilder GetBuilder()
        {
            return new UserAgreementsBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithUserId(Guid.NewGuid())
                .WithLegacyTermsAgreed(true)
                .WithMarketingConsentedTo(ConsentFactory.GivenAnHourAgo)
                .WithPrivacyPolicyUnderstood(ConsentFactory.GivenAnHourAgo)
                .WithTermsOfUseAgreedTo(ConsentFactory.GivenAnHourAgo);
        }
    }
}
