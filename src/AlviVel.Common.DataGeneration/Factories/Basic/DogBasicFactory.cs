/*
 * Static presets that build DogBasic values for tests. Each property reads DefaultBuilder, which
 * starts a new builder filled with defaults and new Guids, then overrides one or two fields and
 * calls Build. Because every member is a getter rather than a stored field, each read makes a new
 * DogBasic with its own ids.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.DataGeneration.Factories.UnitOfMeasure;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class DogBasicFactory
    {
        /// <summary>
        /// Wraps MonitorBasicFactory.V1Monitor in a Maybe so it fits WithMonitor's optional
        /// parameter; every other field keeps its DefaultBuilder value.
        /// </summary>
        public static DogBasic WithV1Monitor => 
            DefaultBuilder
                .WithMonitor(MonitorBasicFactory.V1Monitor.ToMaybe())
                .Build();
        
        /// <summary>
        /// Same shape as WithV1Monitor, but uses MonitorBasicFactory.V2Monitor instead.
        /// </summary>
        public static DogBasic WithV2Monitor => 
            DefaultBuilder
                .WithMonitor(MonitorBasicFactory.V2Monitor.ToMaybe())
                .Build();
        
        /// <summary>
        /// DefaultBuilder already sets the monitor to Nothing, so this call repeats that default
        /// and keeps the no-monitor case explicit.
        /// </summary>
        public static DogBasic WithoutMonitor =>
            DefaultBuilder
                .WithMonitor(Maybe<MonitorBasic>.Nothing)
                .Build();

        /// <summary>
        /// Overrides DefaultBuilder's address id, which is normally a new Guid, with Nothing.
        /// </summary>
        public static DogBasic WithoutAddress =>
            DefaultBuilder
                .WithAddressId(Maybe<Guid>.Nothing)
                .Build();

        /// <summary>
        /// DefaultBuilder's membership type is already WebMembership but its membership id is
        /// Nothing; this preset adds a new membership Guid so the type has an id to go with it.
        /// </summary>
        public static DogBasic WithWebMembership =>
            DefaultBuilder
                .WithMembershipId(Guid.NewGuid().ToMaybe())
                .WithMembershipType(MembershipType.WebMembership)
                .Build();

        /// <summary>
        /// Pairs a new membership Guid with the SubscriptionPlanMembership type in place of the
        /// default WebMembership.
        /// </summary>
        public static DogBasic WithSubscriptionPlanMembership =>
            DefaultBuilder
                .WithMembershipId(Guid.NewGuid().ToMaybe())
                .WithMembershipType(MembershipType.SubscriptionPlanMembership)
                .Build();

        /// <summary>
        /// Shared starting point for every preset here. Each read returns a new builder with a
        /// fresh id, so chained overrides never leak between tests.
        /// </summary>
        public static DogBasicBuilder DefaultBuilder =>
            new DogBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithDateOfBirth(new DateOfBirth(new Date(2018, 1, 1), false))
                .WithBreed(DogBreedBasicFactory.LargeBreed)
                .WithMonitor(Maybe<MonitorBasic>.Nothing)
                .WithName(new NonEmptyString("DogBasicFactory"))
                .WithProfilePhotoId(Guid.NewGuid().ToMaybe())
                .WithAddressId(Guid.NewGuid().ToMaybe())
                .WithWeight(Weight.From(WeightUnit.Kilogram, 15))
                .WithIdealWeight(Maybe<IdealWeight>.Nothing)
                .WithBaselineWeight(Maybe<BaselineWeight>.Nothing)
                .WithMembershipId(Maybe<Guid>.Nothing)
                .WithMembershipType(MembershipType.WebMembership)
                .WithIsNeutered(true)
                .WithSettings(DogSettingsBasicFactory.UkBaseDog)
                .WithLastSettingsChange(UtcTimeFactory.AnHourAgo)
                .WithActivity(ActivityBasicFactory.Default)
                .WithSteps(StepsBasicFactory.Zero)
                .WithIsVisibleInPack(true);
    }
}
