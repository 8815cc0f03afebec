/*
 * Produces subscription plan and plan membership test values. Each class has a CreateBuilder
 * member that returns a builder preloaded with an active plan expiring ten days ahead. The named
 * presets apply a few setters on top before Build, so a preset differs from the default only in
 * what it overrides. CreateBuilder is a property in the first class and a method in the second,
 * but both create a new builder with new Guids on every access.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Life;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Support.Life;
using System;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class SubscriptionPlanBasicFactory
    {
        /// <summary>
        /// Uses the defaults unchanged: the one-dog product, the Active state and an expiry ten
        /// days after today's UTC date.
        /// </summary>
        public static SubscriptionPlanBasic ActiveOneDogSubscription => CreateBuilder.Build();

        public static SubscriptionPlanBasic ActiveTwoDogSubscription => CreateBuilder
            .WithProduct(SubscriptionPlanProductFactory.TwoDog)
            .Build();

        /// <summary>
        /// Expiry becomes today minus 10 days and the state becomes Expired; if today's UTC date is
        /// the 20th, the plan expired on the 10th. Created and Modified keep the defaults of five
        /// days before now and now.
        /// </summary>
        public static SubscriptionPlanBasic ExpiredOneDogSubscription =>
            CreateBuilder
                .WithExpirationDate(DateFactory.DatePortionOfCurrentPlatformsUtcNow().AddDays(-10))
                .WithState(SubscriptionPlanState.Expired)
                .Build();

        /// <summary>
        /// Created is five days before UtcTimeFactory.Now and Modified is now, while the expiry
        /// date comes separately from the date part of the platform's current UTC time. The two
        /// parsed Guids are the same on every plan. Id, payer identifier and the order reference
        /// suffix change on each access.
        /// </summary>
        public static SubscriptionPlanBasicBuilder CreateBuilder => new SubscriptionPlanBasicBuilder()
            .WithId(Guid.NewGuid())
            .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-5)))
            .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now))
            .WithExpirationDate(DateFactory.DatePortionOfCurrentPlatformsUtcNow().AddDays(10))
            .WithPayerIdentifier(Guid.NewGuid())
            .WithPaymentTypeId(Guid.Parse("2d8c5685-2b24-4538-bd39-491831f89e9b"))
            .WithOrderReference($"OrderReference-{Guid.NewGuid()}")
            .WithPlatformTypeId(Guid.Parse("5b0246ee-d9f7-4535-8248-006d47112152"))
            .WithProduct(SubscriptionPlanProductFactory.OneDog)
            .WithPurchaseToken("PurchaseToken")
            .WithTransactionId("TestTransactionId")
            .WithState(SubscriptionPlanState.Active);
    }

    public static class SubscriptionPlanMembershipBasicFactory
    {

        /// <summary>
        /// Default membership: Active state id, Ios platform type id and an expiry ten days after
        /// today's GMT date.
        /// </summary>
        public static SubscriptionPlanMembershipBasic Active => CreateBuilder().Build();

        /// <summary>
        /// Sets the Expired state id and an expiry of yesterday in GMT. Created is five days ago
        /// and Modified one day ago, so Modified stays after Created.
        /// </summary>
        public static SubscriptionPlanMembershipBasic Expired => CreateBuilder()
            .WithSubscriptionPlanStateId(SubscriptionPlanState.Expired.Id)
            .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-5)))
            .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-1)))
            .WithExpirationDate(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow).AddDays(-1)).Build();

        /// <summary>
        /// Differs from Expired only in using the Cancelled state id; the dates are the same.
        /// </summary>
        public static SubscriptionPlanMembershipBasic CancelledExpired =>
            CreateBuilder().WithSubscriptionPlanStateId(SubscriptionPlanState.Cancelled.Id)
                .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-5)))
                .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-1)))
                .WithExpirationDate(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow).AddDays(-1)).Build();

        public static SubscriptionPlanMembershipBasicBuilder CreateBuilder()
        {
            // One benefactor id feeds both WithBenefactorId and the referral code, so the code is
            // derived from the benefactor it is attached to. Two separate Guids would break that
            // link.
            var benefactorId = Guid.NewGuid();
            
            return new SubscriptionPlanMembershipBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithDogId(Guid.NewGuid())
                .WithBenefactorEmail("testemail@petmonitor.example")
                .WithOrderReference($"OrderReference-{Guid.NewGuid()}")
                .WithTransactionId($"TransactionId-{Guid.NewGuid()}")
                .WithPlatformTypeId(SubscriptionPlanPlatformTypeIds.Ios)
                .WithReferralCode(ReferralCodeFactory.ForBenefactorWithId(benefactorId))
                .WithBenefactorId(benefactorId)
                .WithSubscriptionPlanId(Guid.NewGuid())
                .WithSubscriptionPlanStateId(SubscriptionPlanState.Active.Id)
                .WithExpirationDate(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow).AddDays(10));
        }
    }
}
