/*
 * Assembles a legacy DogBreed data object by collecting each property in a private field and
 * copying them all into the object in one step. Each With method overwrites one field and returns
 * the same builder, so calls can be chained in any order and a later call for the same field
 * replaces an earlier one. Build reads the fields only when called, so one builder can produce
 * several breeds, each reflecting the settings at that moment. Unlike the other builders here, it
 * does not implement IBuilder.
 */
using System;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Legacy
{
    public class LegacyDogBreedBuilder
    {
        /// <summary>
        /// Until a With method runs, each field holds its type's default: Guid.Empty here, zero for
        /// the numeric fields, and null for the strings and the settings array.
        /// </summary>
        private Guid _id;
        private UtcTime _createdAt;
        private UtcTime _lastModified;
        /// <summary>
        /// Lifespan, size and weight are kept as separate minimum and maximum pairs, and the
        /// builder never compares them, so a minimum above its maximum passes through to Build
        /// unchanged.
        /// </summary>
        private int _maximumLifespanYr;
        private int _minimumLifespanYr;
        private int _maximumSizeCm;
        private int _minimumSizeCm;
        private int _maximumWeightKg;
        private int _minimumWeightKg;
        private int _dailyExerciseMinutes;
        private double _defaultStrideLengthM;
        private string _family;
        private string _name;
        private int _sortRegion;
        private string _exerciseLevel;
        /// <summary>
        /// Holds the caller's array reference itself, so changing that array after WithSettings
        /// also changes what Build later passes on.
        /// </summary>
        private byte[] _settings;
        /// <summary>
        /// Adult and senior thresholds are stored independently, in months, with no ordering check
        /// between them.
        /// </summary>
        private int _adultFromAgeInMonths;
        private int _seniorFromAgeInMonths;

        public LegacyDogBreedBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public LegacyDogBreedBuilder WithCreatedAt(UtcTime createdAt)
        {
            _createdAt = createdAt;
            return this;
        }

        public LegacyDogBreedBuilder WithLastModified(UtcTime LastModified)
        {
            _lastModified = LastModified;
            return this;
        }

        public LegacyDogBreedBuilder WithMaximumLifespanYr(int maximumLifespanYr)
        {
            _maximumLifespanYr = maximumLifespanYr;
            return this;
        }

        public LegacyDogBreedBuilder WithMinumumLifespanYr(int minimmumLifespanYr)
        {
            _minimumLifespanYr = minimmumLifespanYr;
            return this;
        }

        public LegacyDogBreedBuilder WithMaximumSizeCm(int maximumSizeCm)
        {
            _maximumSizeCm = maximumSizeCm;
            return this;
        }
        public LegacyDogBreedBuilder WithMinimumSizeCm(int minimumSizeCm)
        {
            _minimumSizeCm = minimumSizeCm;
            return this;
        }

        public LegacyDogBreedBuilder WithMaximumWeightKg(int maximimWeightKg)
        {
            _maximumWeightKg = maximimWeightKg;
            return this;
        }

        public LegacyDogBreedBuilder WithMinimumWeightKg(int minimumWeightKg)
        {
            _minimumWeightKg = minimumWeightKg;
            return this;
        }

        public LegacyDogBreedBuilder WithDailyExerciseMinutes(int dailyExerciseMinutes)
        {
            _dailyExerciseMinutes = dailyExerciseMinutes;
            return this;
        }

        public LegacyDogBreedBuilder WithDefaultStrideLengthM(double defaultStrideLength)
        {
            _defaultStrideLengthM = defaultStrideLength;
            return this;
        }

        public LegacyDogBreedBuilder WithFamily(string family)
        {
            _family = family;
            return this;
        }

        public LegacyDogBreedBuilder WithName(string name)
        {
            _name = name;
            return this;
        }

        public LegacyDogBreedBuilder WithSortRegion(int sortRegion)
        {
            _sortRegion = sortRegion;
            return this;
        }

        public LegacyDogBreedBuilder WithExerciseLevel(string exerciseLevel)
        {
            _exerciseLevel = exerciseLevel;
            return this;
        }

        public LegacyDogBreedBuilder WithSettings(byte[] settings)
        {
            _settings = settings;
            return this;
        }

        public LegacyDogBreedBuilder WithAdultFromAgeInMonths(int adultFromAgeInMonths)
        {
            _adultFromAgeInMonths = adultFromAgeInMonths;
            return this;
        }

        public LegacyDogBreedBuilder WithSeniorFromAgeInMonths(int seniorFromAgeInMonths)
        {
            _seniorFromAgeInMonths = seniorFromAgeInMonths;
            return this;
        }

        /// <summary>
        /// Creates a new DogBreed through an object initializer, so DogBreed needs accessible
        /// setters for all eighteen values; each call returns a separate instance and leaves the
        /// builder's fields unchanged.
        /// </summary>
        public DogBreed Build()
        {
            return new DogBreed
            {
                Id = _id,
                CreatedAt = _createdAt,
                LastModified = _lastModified,
                MaximumLifespanYr = _maximumLifespanYr,
                MinimumLifespanYr = _minimumLifespanYr,
                MaximumSizeCm = _maximumSizeCm,
                MinimumSizeCm = _minimumSizeCm,
                MaximumWeightKg = _maximumWeightKg,
                MinimumWeightKg = _minimumWeightKg,
                DailyExerciseMinutes = _dailyExerciseMinutes,
                DefaultStrideLengthM = _defaultStrideLengthM,
                Family = _family,
                Name = _name,
                SortRegion = _sortRegion,
                ExerciseLevel = _exerciseLevel,
                Settings = _settings,
                AdultFromAgeInMonths = _adultFromAgeInMonths,
                SeniorFromAgeInMonths = _seniorFromAgeInMonths,
            };
        }
    }
}
