/*
 * Builds Dog test fixtures from one default DogBuilder: CreateBuilder sets every field, and each
 * property or method overrides one aspect (monitor, membership, breed, weight or birth date)
 * before calling Build. The default breed is DogBreedFactory.Tall, whose id is fixed, while the
 * dog id, profile photo id and address id are new Guids on every read because the properties are
 * expression-bodied getters. The age methods take an ITimeNow, so the birth date follows the
 * supplied clock rather than the fixed default.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using System;
    using Common.DataGeneration.Builders.Domain;
    using Common.Domain;
    using Common.Support;
    using Common.Time;
    using Common.UnitOfMeasure;
    using AlviVel.Common.DataGeneration.Factories.Support;
    using AlviVel.Common.DataGeneration.Factories.Time;
    using AlviVel.Common.DataGeneration.Factories.Timestamp;
    using AlviVel.Maybe;

    public static class DogFactory
    {
        /// <summary>
        /// The membership variants differ only in MembershipType, and each gets a new membership
        /// id.
        /// </summary>
        public static Dog WithWebMembership => CreateBuilder()
            .WithMonitor(MonitorFactory.V2Monitor.ToMaybe())
            .WithMembershipId(new Common.Domain.Life.DogMembershipId(Guid.NewGuid(), Common.Support.Life.MembershipType.WebMembership).ToMaybe())
            .Build();

        /// <summary>
        /// The monitor call repeats CreateBuilder's own V2 choice, so the real change is the
        /// membership id, which CreateBuilder leaves as Nothing.
        /// </summary>
        public static Dog WithSubscriptionPlanMembership => CreateBuilder()
            .WithMonitor(MonitorFactory.V2Monitor.ToMaybe())
            .WithMembershipId(new Common.Domain.Life.DogMembershipId(Guid.NewGuid(), Common.Support.Life.MembershipType.SubscriptionPlanMembership).ToMaybe())
            .Build();

        public static Dog WithInsuranceMembership => CreateBuilder()
            .WithMonitor(MonitorFactory.V2Monitor.ToMaybe())
            .WithMembershipId(new Common.Domain.Life.DogMembershipId(Guid.NewGuid(), Common.Support.Life.MembershipType.InsuranceMembership).ToMaybe())
            .Build();

        /// <summary>
        /// This uses the same monitor as CreateBuilder's default, so it matches
        /// CreateBuilder().Build() apart from the fresh Guids.
        /// </summary>
        public static Dog DogWithV2Monitor => CreateBuilder()
            .WithMonitor(MonitorFactory.V2Monitor.ToMaybe())
            .Build();

        public static Dog DogWithV1Monitor => CreateBuilder()
            .WithMonitor(MonitorFactory.V1Monitor.ToMaybe())
            .Build();

        /// <summary>
        /// No monitor, for testing paths that need a dog without one.
        /// </summary>
        public static Dog DogWithNoMonitor => CreateBuilder()
            .WithMonitor(Maybe<Monitor>.Nothing)
            .Build();

        /// <summary>
        /// Replaces the default Tall breed; every other field, including the weights, keeps its
        /// CreateBuilder value.
        /// </summary>
        public static Dog DogWithBreed(DogBreed breed)
        {
            return CreateBuilder()
                .WithBreed(breed)
                .Build();
        }

        /// <summary>
        /// Only the current weight changes: the ideal weight is still built around TenKilos and
        /// ElevenKilos, so a test sees the new value next to those fixed ones.
        /// </summary>
        public static Dog WithWeight(Weight weight)
        {
            return CreateBuilder()
                .WithWeight(weight)
                .Build();
        }

        /// <summary>
        /// Birth date is today's GMT date minus the given years; the date of birth is built with
        /// false as its second argument.
        /// </summary>
        public static Dog WithAgeYears(int year, ITimeNow timeNow)
        {
            // Unlike the fixed default birth date, this one moves with the supplied clock, so a
            // stubbed ITimeNow gives the same age on every run.
            return CreateBuilder()
                .WithDateOfBirth(new DateOfBirth(timeNow.DateNow(Time.TimeZoneInfoFactory.GmtStandardTime).AddYears(-year), false))
                .Build();
        }

        /// <summary>
        /// Example: 30 days with today 31 March gives a birth date of 1 March.
        /// </summary>
        public static Dog WithAgeDays(int days, ITimeNow timeNow)
        {
            // As in WithAgeYears, the date comes from timeNow in the GMT zone, so days of 0 gives
            // today's GMT date as the birth date.
            return CreateBuilder()
                .WithDateOfBirth(new DateOfBirth(timeNow.DateNow(Time.TimeZoneInfoFactory.GmtStandardTime).AddDays(-days), false))
                .Build();
        }

        public static DogBuilder CreateBuilder()
        {
            // Membership starts as Nothing, and the membership variants above replace it. Unlike
            // the age methods, the birth date here is fixed and does not follow any clock.
            return new DogBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithDateOfBirth(new DateOfBirth(new Date(2018, 1, 1), false))
                .WithBreed(DogBreedFactory.Tall)
                .WithMonitor(MonitorFactory.V2Monitor.ToMaybe())
                .WithName(new Common.Support.Naming.NonEmptyString("Simon"))
                .WithProfilePhotoId(Guid.NewGuid().ToMaybe())
                .WithAddressId(Guid.NewGuid().ToMaybe())
                .WithWeight(WeightFactory.TenKilos)
                .WithIdealWeight((new IdealWeight(
                    WeightFactory.ElevenKilos,
                    DateFactory.TwentyEighteen.June.Third,
                    WeightFactory.TenKilos,
                    0.02)).ToMaybe())
                .WithBaselineWeight((new BaselineWeight(
                                    WeightFactory.TenKilos,
                                    DateFactory.TwentyEighteen.June.Third)).ToMaybe())
                .WithIsNeutered(true)
                .WithSettings(DogSettingsFactory.UkBaseDog)
                .WithLastSettingsChange(UtcTimeFactory.AnHourAgo)
                .WithActivity(ActivityFactory.Default)
                .WithSteps(StepsFactory.Default)
                .WithBaselineWeight(Maybe<BaselineWeight>.Nothing)
                .WithMembershipId(Maybe<Common.Domain.Life.DogMembershipId>.Nothing)
                .WithIsVisibleInPack(true);
        }
    }
}
