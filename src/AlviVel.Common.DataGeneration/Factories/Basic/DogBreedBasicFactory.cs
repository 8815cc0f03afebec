/*
 * Builds one DogBreedBasic test value with fixed breed figures. Each read of LargeBreed gets a new
 * Id and fresh timestamps.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class DogBreedBasicFactory
    {
        /// <summary>
        /// Ranges are low-high pairs: height 50 to 100 cm, lifespan 10 to 15 years, weight 25 to 45
        /// kg. Adult starts at 12 months and senior at 84 months, so adult comes first. Monitor
        /// settings are an empty byte array. Created and Modified come from two separate reads of
        /// ByAppAtNow.
        /// </summary>
        public static DogBreedBasic LargeBreed =>
            new DogBreedBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithDailyExerciseGoalInMinutes(10)
                .WithDefaultStrideLengthInMetres(10)
                .WithName(new NonEmptyString("DogBreedBasic"))
                .WithHeightRangeInCm(new Common.Support.Ranges.Range<int>(50, 100))
                .WithLifespanRangeInYears(new Common.Support.Ranges.Range<int>(10, 15))
                .WithMonitorSettings(new byte[]{})
                .WithWeightRangeInKg(new Common.Support.Ranges.Range<int>(25, 45))
                .WithAdultFromAgeInMonths(12)
                .WithSeniorFromAgeInMonths(84)
                .Build();
    }
}
