/*
 * Assembles a DogBreed from a name, a daily exercise goal, weight, height and lifespan ranges, a
 * default stride length, monitor settings bytes, and the ages in months at which a dog counts as
 * adult and as senior. Each With method overwrites one field and returns the builder, and Build
 * passes all twelve fields to the DogBreed constructor by position. The builder checks no relation
 * between the values: an adult age of 24 months with a senior age of 12 months would pass through
 * unchanged.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;

namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class DogBreedBuilder : IBuilder<DogBreed>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        /// <summary>
        /// If WithName is never called, this stays at the default of NonEmptyString rather than
        /// holding any name.
        /// </summary>
        private NonEmptyString _name;
        private int _dailyExerciseGoalInMinutes;
        /// <summary>
        /// The three ranges share the type Range&lt;int&gt; and differ only in unit (kg, cm,
        /// years), so mixing them up in the With calls or in Build compiles without error.
        /// </summary>
        private Range<int> _weightRangeInKg;
        private Range<int> _heightRangeInCm;
        private Range<int> _lifespanRangeInYears;
        private double _defaultStrideLengthInMetres;
        /// <summary>
        /// The array reference is stored as passed, with no copy. Changing the array's contents
        /// after WithMonitorSettings therefore changes what a later Build hands to DogBreed.
        /// </summary>
        private byte[] _monitorSettings;
        private int _adultFromAgeInMonths;
        private int _seniorFromAgeInMonths;

        public DogBreedBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public DogBreedBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public DogBreedBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public DogBreedBuilder WithName(NonEmptyString name)
        {
            _name = name;
            return this;
        }

        public DogBreedBuilder WithDailyExerciseGoalInMinutes(int dailyExerciseGoalInMinutes)
        {
            _dailyExerciseGoalInMinutes = dailyExerciseGoalInMinutes;
            return this;
        }

        public DogBreedBuilder WithWeightRangeInKg(Range<int> weightRangeInKg)
        {
            _weightRangeInKg = weightRangeInKg;
            return this;
        }

        public DogBreedBuilder WithHeightRangeInCm(Range<int> heightRangeInCm)
        {
            _heightRangeInCm = heightRangeInCm;
            return this;
        }

        public DogBreedBuilder WithLifespanRangeInYears(Range<int> lifespanRangeInYears)
        {
            _lifespanRangeInYears = lifespanRangeInYears;
            return this;
        }

        public DogBreedBuilder WithDefaultStrideLengthInMetres(double defaultStrideLengthInMetres)
        {
            _defaultStrideLengthInMetres = defaultStrideLengthInMetres;
            return this;
        }

        public DogBreedBuilder WithMonitorSettings(byte[] monitorSettings)
        {
            _monitorSettings = monitorSettings;
            return this;
        }

        public DogBreedBuilder WithAdultFromAgeInMonths(int adultFromAgeInMonths)
        {
            _adultFromAgeInMonths = adultFromAgeInMonths;
            return this;
        }

        public DogBreedBuilder WithSeniorFromAgeInMonths(int seniorFromAgeInMonths)
        {
            _seniorFromAgeInMonths = seniorFromAgeInMonths;
            return this;
        }

        public DogBreed Build()
        {
            // The order here must match the DogBreed constructor's parameters; the two month ages
            // are adjacent ints and would swap silently.
            return new DogBreed(
                _id,
                _created,
                _modified,
                _name,
                _dailyExerciseGoalInMinutes,
                _weightRangeInKg,
                _heightRangeInCm,
                _lifespanRangeInYears,
                _defaultStrideLengthInMetres,
                _monitorSettings,
                _adultFromAgeInMonths,
                _seniorFromAgeInMonths);
        }
    }
}
