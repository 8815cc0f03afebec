/*
 * Builds WebMembershipBasic test values from CreateBuilder. That builder sets a no-coupon renewal
 * transaction, no disabled mode, current timestamps and a next payment due ten days after today's
 * GMT date. The presets change only the created time and, in one case, the transaction, so tests
 * can cover memberships of different ages with and without a coupon.
 */
using AlviVel.Common.Basic;
using System;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.DataGeneration.Factories.Support.Life;
using AlviVel.Common.DataGeneration.Factories.Domain.Life;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class WebMembershipBasicFactory
    {
        public static WebMembershipBasic NoCoupon => CreateBuilder().Build();

        /// <summary>
        /// Created one month before now with a coupon renewal transaction; Modified stays at now
        /// from the builder defaults.
        /// </summary>
        public static WebMembershipBasic BeyondMinimumTermHasCoupon => CreateBuilder()
            .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddMonths(-1)))
            .WithTransaction(ShopTransactionFactory.StandardRenewalGmtTodayWithCoupon)
            .Build();

        /// <summary>
        /// Created ten days ago, which is shorter than the one month used by the BeyondMinimumTerm
        /// presets.
        /// </summary>
        public static WebMembershipBasic Probation => CreateBuilder()
            .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddDays(-10)))
            .Build();

        /// <summary>
        /// Same age as BeyondMinimumTermHasCoupon but keeps the default no-coupon transaction.
        /// </summary>
        public static WebMembershipBasic BeyondMinimumTerm => CreateBuilder()
            .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.Now.AddMonths(-1))).Build();

        public static WebMembershipBasicBuilder CreateBuilder()
        {
            // Shared by WithBenefactorId and the referral code so the code matches the benefactor
            // on the membership.
            var benefactorId = Guid.NewGuid();

            // Next payment due is today's GMT date plus 10 days, wrapped as a present Maybe; a GMT
            // date of the 1st gives the 11th.
            return new WebMembershipBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithDogId(Guid.NewGuid())
                .WithBenefactorId(benefactorId)
                .WithTransaction(ShopTransactionFactory.StandardRenewalGmtTodayNoCoupon)
                .WithReferralCode(ReferralCodeFactory.ForBenefactorWithId(benefactorId))
                .WithBenefactorEmail("testemail@petmonitor.example")
                .WithDisabledMode(new WrappedEnum<MembershipDisabledMode>(MembershipDisabledMode.None))
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithNextPaymentDue(DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow).AddDays(10).ToMaybe());
        }
    }
}
