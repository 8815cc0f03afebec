/*
 * Describes a dog breed as the server stores it: size, weight, lifespan and exercise ranges,
 * default stride, adult and senior age thresholds, and raw monitor settings. Three static
 * properties build mixed-breed fallbacks through one factory, which fills in what a stored breed
 * would get from the server: fixed Ids, Undefined audit times, the Mixed family, a Medium exercise
 * level, empty settings and a senior age derived from the shortest lifespan.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    public class DogBreed : BaseAuditDTO
    {
        public string Name { get; set; }

        public string Family { get; set; }

        public int MinimumLifespanYr { get; set; }

        public int MaximumLifespanYr { get; set; }

        public int MinimumSizeCm { get; set; }

        public int MaximumSizeCm { get; set; }

        public int MinimumWeightKg { get; set; }

        public int MaximumWeightKg { get; set; }

        public int DailyExerciseMinutes { get; set; }

        public double DefaultStrideLengthM { get; set; }

        public int SortRegion { get; set; }

        /// <summary>
        /// Held as text; the mixed breeds store the name of ExerciseLevel.Medium, that is "Medium".
        /// </summary>
        public string ExerciseLevel { get; set; }

        /// <summary>
        /// Breed settings written to the monitor as they are.
        /// </summary>
        public byte[] Settings { get; set; }

        /// <summary>
        /// Ages in months from which the breed counts as adult and as senior.
        /// </summary>
        public int AdultFromAgeInMonths { get; set; }

        public int SeniorFromAgeInMonths { get; set; }

        /// <summary>
        /// The three mixed breeds are offered when no breed list could be loaded; each read returns
        /// a new instance, always with the same Id. Their weight mid-points fall in the small
        /// (under 11 kg), medium and large (over 41 kg) bands of the exercise guidelines.
        /// </summary>
        public static DogBreed MixedBreedSmall => CreateMixedBreed(
            new Guid("6d1f0a3c-5b7e-4c21-9a4e-2f1b3c5d7e01"), "Mixed Breed (Small)",
            minimumWeightKg: 1, maximumWeightKg: 10, minimumSizeCm: 15, maximumSizeCm: 40,
            minimumLifespanYr: 12, maximumLifespanYr: 16, dailyExerciseMinutes: 60,
            defaultStrideLengthM: 0.6, adultFromAgeInMonths: 8, sortRegion: 1);

        /// <summary>
        /// Medium: weight mid-point (11 + 30) / 2 = 20.5 kg; senior from 10 * 12 - 24 = 96 months.
        /// </summary>
        public static DogBreed MixedBreedMedium => CreateMixedBreed(
            new Guid("6d1f0a3c-5b7e-4c21-9a4e-2f1b3c5d7e02"), "Mixed Breed (Medium)",
            minimumWeightKg: 11, maximumWeightKg: 30, minimumSizeCm: 40, maximumSizeCm: 60,
            minimumLifespanYr: 10, maximumLifespanYr: 14, dailyExerciseMinutes: 90,
            defaultStrideLengthM: 1.0, adultFromAgeInMonths: 12, sortRegion: 2);

        /// <summary>
        /// Large: weight mid-point (30 + 60) / 2 = 45 kg, above the 41 kg line; senior from 8 * 12
        /// - 24 = 72 months.
        /// </summary>
        public static DogBreed MixedBreedLarge => CreateMixedBreed(
            new Guid("6d1f0a3c-5b7e-4c21-9a4e-2f1b3c5d7e03"), "Mixed Breed (Large)",
            minimumWeightKg: 30, maximumWeightKg: 60, minimumSizeCm: 60, maximumSizeCm: 80,
            minimumLifespanYr: 8, maximumLifespanYr: 12, dailyExerciseMinutes: 120,
            defaultStrideLengthM: 1.4, adultFromAgeInMonths: 18, sortRegion: 3);

        /// <summary>
        /// The Guids are fixed, so a dog's Breed Id compares equal to the same fallback from any
        /// later read, even though each read builds a new object.
        /// </summary>
        private static DogBreed CreateMixedBreed(Guid id, string name,
            int minimumWeightKg, int maximumWeightKg, int minimumSizeCm, int maximumSizeCm,
            int minimumLifespanYr, int maximumLifespanYr, int dailyExerciseMinutes,
            double defaultStrideLengthM, int adultFromAgeInMonths, int sortRegion)
        {
            // For the small breed this gives a weight mid-point of (1 + 10) / 2 = 5.5 kg and
            // senior from 12 * 12 - 24 = 120 months.
            return new DogBreed
            {
                Id = id,
                CreatedAt = UtcTime.Undefined,
                LastModified = UtcTime.Undefined,
                Name = name,
                Family = "Mixed",
                MinimumWeightKg = minimumWeightKg,
                MaximumWeightKg = maximumWeightKg,
                MinimumSizeCm = minimumSizeCm,
                MaximumSizeCm = maximumSizeCm,
                MinimumLifespanYr = minimumLifespanYr,
                MaximumLifespanYr = maximumLifespanYr,
                DailyExerciseMinutes = dailyExerciseMinutes,
                DefaultStrideLengthM = defaultStrideLengthM,
                SortRegion = sortRegion,
                ExerciseLevel = nameof(Enums.ExerciseLevel.Medium),
                Settings = new byte[0],
                AdultFromAgeInMonths = adultFromAgeInMonths,
                // Senior two years before the shortest expected lifespan, as in the exercise
                // guidelines.
                SeniorFromAgeInMonths = minimumLifespanYr * 12 - 24
            };
        }
    }
}
