/*
 * Makes SubscriptionPlanMembership objects for tests in active, expired and cancelled-expired
 * states. Each one starts from CreateBuilder's defaults and replaces only what its state needs.
 * CreateBuilder gives Ios platform memberships with new ids, a referral code and an expiry date 10
 * days after UtcTimeFactory.PlatformNow. Creation and modification times use UtcTimeFactory.Now or
 * AnHourAgo, while expiry dates are the GMT date taken from PlatformNow.
 */
namespace AlviVel.Common.DataGeneration.Factories.Life
{
    using System;
    using AlviVel.Common.DataGeneration.Builders.Domain.Life;
    using AlviVel.Common.DataGeneration.Factories.Domain.Life;
    using AlviVel.Common.DataGeneration.Factories.Time;
    using AlviVel.Common.DataGeneration.Factories.Timestamp;
    using AlviVel.Common.Domain.Life;
    using AlviVel.Common.Support.Life;
    using AlviVel.Common.Time;

    public class SubscriptionPlanMembershipFactory
    {
        /// <summary>
        /// Only the creation time moves, to one month before now. The modified time and the expiry
        /// date stay at CreateBuilder's defaults, so the membership is still active 10 days past
        /// PlatformNow.
        /// </summary>
        public static SubscriptionPlanMembership Active(UtcTime now)
        {
            return CreateBuilderAt(now.AddMonths(-1)).Build();
        }

        /// <summary>
        /// Created 5 days ago and modified 1 day ago. The expiry is the GMT date of PlatformNow
        /// minus one day, so it is already past at that date.
        /// </summary>
        public static SubscriptionPlanMembership Expired =>
            CreateBuilder()
                .WithSubscriptionPlanState(SubscriptionPlanState.Expired)
                .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-5)))
                .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-1)))
                .WithExpirationDate(DateFactory
                    .GmtDateForUtcTime(UtcTimeFactory.PlatformNow)
                    .AddDays(-1))
                .Build();

        /// <summary>
        /// Same timestamps and past expiry as Expired, but the state is Cancelled instead of
        /// Expired.
        /// </summary>
        public static SubscriptionPlanMembership CancelledExpired =>
            CreateBuilder()
                .WithSubscriptionPlanState(SubscriptionPlanState.Cancelled)
                .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-5)))
                .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-1)))
                .WithExpirationDate(DateFactory
                    .GmtDateForUtcTime(UtcTimeFactory.PlatformNow)
                    .AddDays(-1))
                .Build();

        /// <summary>
        /// Replaces only the Created timestamp. Modified and the expiry date keep CreateBuilder's
        /// defaults.
        /// </summary>
        public static SubscriptionPlanMembershipBuilder CreateBuilderAt(UtcTime now)
        {
            return CreateBuilder().WithCreated(TraceableTimestampFactory.ByAppAt(now));
        }

        public static SubscriptionPlanMembershipBuilder CreateBuilder()
        {
            // The referral code is built from this id.
            var benefactorId = Guid.NewGuid();
            return new SubscriptionPlanMembershipBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.AnHourAgo))
                .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.AnHourAgo))
                .WithDogId(Guid.NewGuid())
                .WithBenefactorId(Guid.NewGuid())
                .WithPlatformTypeId(SubscriptionPlanPlatformTypeIds.Ios)
                .WithTransactionId("TransactionId-" + Guid.NewGuid())
                .WithOrderReference("OrderReference-" + Guid.NewGuid())
                .WithBenefactorEmail("testemail@testmail.example")
                .WithReferralCode(ReferralCodeFactory.ForBenefactorWithId(benefactorId))
                .WithExpirationDate(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow.AddDays(10)))
                .WithSubscriptionPlanId(Guid.NewGuid())
                .WithSubscriptionPlanState(SubscriptionPlanState.Active);
        }
    }
}
