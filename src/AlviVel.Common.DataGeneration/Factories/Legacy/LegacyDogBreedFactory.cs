/*
 * Gives a default legacy DogBreed built from fixed values, so only its Guid changes between reads.
 */
namespace AlviVel.Common.DataGeneration.Factories.Legacy
{
    using System;
    using Builders.Legacy;
    using Common.Legacy.DTO;
    using Common.Time;

    public static class LegacyDogBreedFactory
    {
        public static DogBreed Default => CreateBuilder().Build();

        /// <summary>
        /// The builder is private, so callers only get the finished Default. Settings is an empty
        /// byte array, the adult stage starts at 12 months and the senior stage at 84 months.
        /// </summary>
        private static LegacyDogBreedBuilder CreateBuilder()
        {
            return new LegacyDogBreedBuilder()
                .WithId(Guid.NewGuid())
                .WithCreatedAt(new UtcTime(new Date(2018, 1, 1), new TimeOfDay(12, 0, 0)))
                .WithLastModified(new UtcTime(new Date(2018, 2, 2), new TimeOfDay(12, 0, 0)))
                .WithMaximumLifespanYr(12)
                .WithMinumumLifespanYr(7)
                .WithMaximumSizeCm(150)
                .WithMinimumSizeCm(50)
                .WithMaximumWeightKg(35)
                .WithMinimumWeightKg(20)
                .WithDailyExerciseMinutes(90)
                .WithDefaultStrideLengthM(1.5)
                .WithFamily("A Family")
                .WithName("A Breed")
                .WithSortRegion(1)
                .WithExerciseLevel("Low Med")
                .WithSettings(new byte[] {})
                .WithAdultFromAgeInMonths(12)
                .WithSeniorFromAgeInMonths(84);
        }
    }
}
