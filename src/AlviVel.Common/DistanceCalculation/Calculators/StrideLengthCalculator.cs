/*
 * Works out a dog's stride length for a given date. The adult length comes from an override in the
 * dog's settings, or else from the breed default; young dogs get a shortened length, and dates
 * before birth give zero. The result is then adjusted by the adjustments in effect on that date,
 * judged in the dog's own time zone, or in the platform's when the dog has none.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Utility.Annotations;

namespace AlviVel.Common.DistanceCalculation.Calculators
{
    public class StrideLengthCalculator : IStrideLengthCalculator
    {
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;

        public StrideLengthCalculator([NotNull] ITimeZoneNameConverter timeZoneNameConverter,
                                      [NotNull] IPlatformTimeZone platformTimeZone)
        {
            if (timeZoneNameConverter == null)
                throw new ArgumentNullException(
                    nameof(timeZoneNameConverter),
                    "[NullGuard] timeZoneNameConverter is null.");
            if (platformTimeZone == null)
                throw new ArgumentNullException(
                    nameof(platformTimeZone),
                    "[NullGuard] platformTimeZone is null."
                );

            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
        }

        public Distance GetStrideLengthOn([NotNull] Dog dog, [NotNull] DistanceAdjustmentSeries adjustments,
                                          Date date)
        {
            if (dog == null)
                throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");
            if (adjustments == null)
                throw new ArgumentNullException(nameof(adjustments), "[NullGuard] adjustments is null.");
            if (date == null)
                throw new ArgumentNullException(nameof(date), "[NullGuard] date is null.");

            // EffectiveOn picks the adjustment for the date in that time zone, and Adjust applies
            // it to the standard length.
            return GetStandardStrideLength(dog, date)
                .Adjust(adjustments.EffectiveOn(
                            dog
                                .Settings
                                .TimeZoneInfo(_timeZoneNameConverter)
                                .OrElse(_platformTimeZone.PlatformTimeZone), date)) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.UnitOfMeasure.Distance AlviVel.Common.DistanceCalculation.Calculators.StrideLengthCalculator::GetStrideLengthOn(AlviVel.Common.Domain.Dog,AlviVel.Common.DistanceCalculation.DistanceAdjustmentSeries,AlviVel.Common.Time.Date)' is null.");
        }

        private Distance GetStandardStrideLength([NotNull] Dog dog, Date date)
        {
            var adultStrideLength = GetAdultStrideLength(dog);

            // Adults need a positive adult length and otherwise throw; the zero check runs only on
            // this branch.
            if (dog.IsAdultOn(date))
            {
                if (adultStrideLength <= 0)
                    throw new Exception($"Adult stride length is 0 for {dog.Settings.Id}");

                return Distance.From(DistanceUnit.Metre, adultStrideLength);
            }

            if (date < dog.DateOfBirth.Date)
                return Distance.From(DistanceUnit.Metre, 0);

            // Young dogs scale the adult length by 1 - x², where x shrinks as the dog ages.
            // Example: with a minimum adult age of 365 days and an adult length of 0.5 m, age 0
            // gives x = 365 / 395.4375 ≈ 0.923 and about 0.074 m; age 300 gives x ≈ 0.164 and
            // about 0.486 m.
            var x = GetProportionalTimeBeforeAdult(dog, date);
            return Distance.From(DistanceUnit.Metre, adultStrideLength * (1 - (x * x)));
        }

        private double GetProportionalTimeBeforeAdult([NotNull] Dog dog, Date date)
        {
            var totalDaysOfDogUntilAdult = dog.Breed.MinimumAdultAgeInDays;

            var daysBeforeAdult = totalDaysOfDogUntilAdult - dog.DateOfBirth.AgeInDaysOn(date);

            // Adding 30.4375 makes the divisor larger than the minimum adult age and makes the
            // arithmetic floating point. For ages from 0 up to that minimum, x therefore stays
            // between 0 and just under 1.
            var totalDaysOver10Years = totalDaysOfDogUntilAdult + 30.4375;

            return daysBeforeAdult / totalDaysOver10Years;
        }

        private double GetAdultStrideLength([NotNull] Dog dog)
        {
            // An override of zero or less is ignored, and the breed default is used instead.
            if (dog.Settings.OverriddenStrideLengthInMetres.HasValue &&
                dog.Settings.OverriddenStrideLengthInMetres.Value > 0)
            {
                return dog.Settings.OverriddenStrideLengthInMetres.Value;
            }

            return dog.Breed.DefaultStrideLengthInMetres;
        }
    }
}
