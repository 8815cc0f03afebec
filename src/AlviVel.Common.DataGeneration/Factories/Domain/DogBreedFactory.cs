/*
 * Supplies DogBreed test fixtures: CreateBuilder fixes one baseline breed, and each static
 * property starts from that builder, overrides a single field and builds. Because the properties
 * are expression-bodied getters, every read builds a new DogBreed rather than returning a shared
 * instance.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using Common.Support.Ranges;

    public static class DogBreedFactory
    {
        /// <summary>
        /// Each variant changes one field of CreateBuilder, so a test can isolate that one value.
        /// </summary>
        public static DogBreed Tall => CreateBuilder().WithHeightRangeInCm(new Range<int>(75, 125)).Build();

        /// <summary>
        /// All variants keep CreateBuilder's name "Tall", so the name does not tell them apart;
        /// here the height is 19 to 20 cm against the default 25 to 45 cm.
        /// </summary>
        public static DogBreed ShortHeight => CreateBuilder().WithHeightRangeInCm(new Range<int>(19, 20)).Build();

        /// <summary>
        /// The stride variants sit either side of the default of 1 metre: 0.5 below it and 1.2
        /// above it.
        /// </summary>
        public static DogBreed ShortStride => CreateBuilder().WithDefaultStrideLengthInMetres(0.5).Build();

        public static DogBreed LongStride => CreateBuilder().WithDefaultStrideLengthInMetres(1.2).Build();

        /// <summary>
        /// The exercise goals likewise sit either side of the default of 30 minutes: 90 above it
        /// and 10 below it.
        /// </summary>
        public static DogBreed HighExerciseGoal => CreateBuilder().WithDailyExerciseGoalInMinutes(90).Build();

        public static DogBreed LowExerciseGoal => CreateBuilder().WithDailyExerciseGoalInMinutes(10).Build();

        public static DogBreedBuilder CreateBuilder()
        {
            // The id is a fixed Guid that no variant overrides, so every breed from this factory
            // has the same id.
            return new DogBreedBuilder()
                .WithId(Guid.Parse("C7CE50C4-5465-E711-80C2-000D3A222F34"))
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithDailyExerciseGoalInMinutes(30)
                .WithDefaultStrideLengthInMetres(1)
                .WithName(new NonEmptyString("Tall"))
                .WithHeightRangeInCm(new Range<int>(25, 45))
                .WithLifespanRangeInYears(new Range<int>(10, 20))
                .WithMonitorSettings(new byte[] { })
                .WithWeightRangeInKg(new Range<int>(10, 20))
                .WithAdultFromAgeInMonths(12)
                .WithSeniorFromAgeInMonths(84);
        }
    }
}
