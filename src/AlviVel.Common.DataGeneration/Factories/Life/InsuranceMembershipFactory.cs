/*
 * Creates InsuranceMembership test data through InsuranceMembershipBuilder, filling each field
 * with a fresh GUID or a fixed test value; CreateBuilderAt and Active then set a chosen creation
 * time on top of CreateBuilder's defaults.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Life
{
    public class InsuranceMembershipFactory
    {
        /// <summary>
        /// The membership is created one month before now, while its modified timestamp stays at
        /// the hour-ago value set by CreateBuilder.
        /// </summary>
        public static InsuranceMembership Active(UtcTime now)
            => CreateBuilderAt(now.AddMonths(-1)).Build();

        public static InsuranceMembershipBuilder CreateBuilderAt(UtcTime now)
            => CreateBuilder().WithCreated(TraceableTimestampFactory.ByAppAt(now));

        public static InsuranceMembershipBuilder CreateBuilder()
        {
            // Held in a local so the benefactor id and the referral code derived from it refer to
            // the same GUID.
            var benefactorId = Guid.NewGuid();

            return new InsuranceMembershipBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.AnHourAgo))
                .WithModified(TraceableTimestampFactory.ByAppAt(UtcTimeFactory.AnHourAgo))
                .WithDogId(Guid.NewGuid())
                .WithBenefactorId(benefactorId)
                .WithBenefactorEmail("testemail@tracker.example")
                .WithReferralCode(ReferralCodeFactory.ForBenefactorWithId(benefactorId))
                .WithInsurancePolicyId(Guid.NewGuid());
        }
    }
}
