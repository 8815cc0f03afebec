/*
 * Offers two DogSettingsBasic presets that share the London time zone, the kilogram weight unit
 * and the way Id and timestamps are made. They differ only in the two overrides. UkBaseDog leaves
 * stride length and activity goal as Maybe Nothing, while OverriddenStrideAndActivity sets them to
 * 10.2 metres and 50 minutes. Each property read builds a new object with a new Id.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public class DogSettingsBasicFactory
    {
        public static DogSettingsBasic UkBaseDog => 
            new DogSettingsBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithTimeZoneName(TimeZoneNameFactory.London)
                .WithOverriddenStrideLengthInMetres(Maybe<double>.Nothing)
                .WithWeightUnit(WeightUnit.Kilogram)
                .WithOverriddenActivityGoalInMinutes(Maybe<int>.Nothing)
                .Build();

        /// <summary>
        /// Here both overrides are present values made with ToMaybe: 10.2 becomes a
        /// Maybe&lt;double&gt; and 50 a Maybe&lt;int&gt;. Created and Modified are two separate
        /// reads of ByAppAtNow.
        /// </summary>
        public static DogSettingsBasic OverriddenStrideAndActivity =>
            new DogSettingsBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithTimeZoneName(TimeZoneNameFactory.London)
                .WithOverriddenStrideLengthInMetres(10.2.ToMaybe())
                .WithWeightUnit(WeightUnit.Kilogram)
                .WithOverriddenActivityGoalInMinutes(50.ToMaybe())
                .Build();
    }
}
