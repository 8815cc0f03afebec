/*
 * Builds WebMembership test values in named states relative to a supplied time. CreateBuilder
 * fills every field with defaults: creation an hour ago, a standard renewal transaction starting
 * today, enabled mode, and a payment due ten days after the platform clock. CreateBuilderAt moves
 * the creation stamp and transaction start to a given time. Each state then overrides a date or
 * the disabled mode.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DataGeneration.Builders.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Support.Life;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Domain.Life
{
    public class WebMembershipFactory
    {
        /// <summary>
        /// With time at 1 June, creation and transaction start fall on 1 May, and the next payment
        /// falls due on 27 May GMT, which is already past.
        /// </summary>
        public static WebMembership PaymentOverdue(UtcTime time) => CreateBuilderAt(time.AddMonths(-1))
            .WithNextPaymentDue(DateFactory.GmtDateForUtcTime(time.AddDays(-5)).ToMaybe()).Build();

        /// <summary>
        /// Creation stays an hour ago. The non-renewal transaction starts a month before now, and
        /// no next payment is due.
        /// </summary>
        public static WebMembership ActiveNonRenewal(UtcTime now) => CreateBuilder()
            .WithTransaction(ShopTransactionFactory.NonRenewalGmtTodayStarting(
                DateFactory.GmtDateForUtcTime(now.AddMonths(-1))))
                .WithNextPaymentDue(Maybe<Date>.Nothing).Build();

        /// <summary>
        /// Only creation and transaction start shift back a month. The next payment due still comes
        /// from the platform clock, not from now.
        /// </summary>
        public static WebMembership Active(UtcTime now) => CreateBuilderAt(now.AddMonths(-1)).Build();

        public static WebMembership Probationary(UtcTime now) => CreateBuilderAt(now.AddDays(-10)).Build();

        /// <summary>
        /// Thirteen months before now, so the membership has run for over a year.
        /// </summary>
        public static WebMembership BeyondMinimumTerm(UtcTime now) => CreateBuilderAt(now.AddMonths(-13)).Build();

        /// <summary>
        /// Ignores now; only the disabled mode changes.
        /// </summary>
        public static WebMembership Terminated(UtcTime now) => CreateBuilder().WithDisabledMode(MembershipDisabledMode.Terminated).Build();

        /// <summary>
        /// Creation stays an hour ago, but the next payment fell due ten days before now.
        /// </summary>
        public static WebMembership Suspended(UtcTime now) => CreateBuilder()
            .WithNextPaymentDue(DateFactory.GmtDateForUtcTime(now.AddDays(-10)).ToMaybe()).Build();

        public static WebMembership EarlyCancellation(UtcTime now) => CreateBuilder()
            .WithDisabledMode(MembershipDisabledMode.EarlyCancellation).Build();

        /// <summary>
        /// The transaction start is the GMT date of the given time, so a time just before midnight
        /// UTC and one just after give different dates.
        /// </summary>
        public static WebMembershipBuilder CreateBuilderAt(UtcTime now)
        {
            return CreateBuilder().WithCreated(
                TraceableTimestampFactory.ByAppAt(now)).WithTransaction(
                    ShopTransactionFactory.StandardRenewalGmtTodayNoCouponStarting(
                        DateFactory.GmtDateForUtcTime(now)));
        }

        public static WebMembershipBuilder CreateBuilder()
        {
            // The same Guid goes to the benefactor id and to the referral code's user, so the two
            // match.
            var benefactorId = Guid.NewGuid();

            return new WebMembershipBuilder()
                .WithId(Guid.NewGuid()).WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.AnHourAgo)).WithModified(
                    TraceableTimestampFactory.ByAppAt(UtcTimeFactory.AnHourAgo)).WithDogId(Guid.NewGuid()).WithBenefactorId(benefactorId).WithBenefactorEmail(
                        "testemail@mail.example").WithTransaction(
                            ShopTransactionFactory.StandardRenewalGmtTodayNoCoupon).WithReferralCode(
                                ReferralCodeFactory.ForBenefactorWithId(benefactorId)).WithDisabledMode(
                                    MembershipDisabledMode.Enabled).WithNextPaymentDue(
                                        DateFactory.GmtDateForUtcTime(UtcTimeFactory.PlatformNow.AddDays(10)).ToMaybe());
        }
    }
}
