/*
 * Makes DogSettings and a preset builder for tests, set to the London time zone, kilograms and no
 * overrides.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using System;
    using Common.Domain;
    using Common.UnitOfMeasure;
    using DataGeneration.Factories.Time;
    using AlviVel.Common.DataGeneration.Factories.Timestamp;
    using AlviVel.Maybe;
    using Time;

    public static class DogSettingsFactory
    {
        /// <summary>
        /// This is the builder's defaults with nothing changed. Each read gives new settings with a
        /// new Guid.
        /// </summary>
        public static DogSettings UkBaseDog => CreateBuilder().Build();

        /// <summary>
        /// Stride length and activity goal overrides start as Nothing. Callers such as
        /// ActivityGoalFactory chain With calls on the returned builder to set them.
        /// </summary>
        public static AlviVel.Common.DataGeneration.Builders.Domain.DogSettingsBuilder CreateBuilder()
        {
            return new AlviVel.Common.DataGeneration.Builders.Domain.DogSettingsBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithTimeZoneName(TimeZoneNameFactory.London)
                .WithOverriddenStrideLengthInMetres(Maybe<double>.Nothing)
                .WithOverriddenActivityGoalInMinutes(Maybe<int>.Nothing)
                .WithWeightUnit(WeightUnit.Kilogram);
        }
    }
}
