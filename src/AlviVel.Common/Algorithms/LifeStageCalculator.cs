/*
 * Classifies a dog as puppy, adult or senior by comparing its current age in calendar months,
 * taken in the dog's time zone, with the breed's age thresholds.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums.Physiological;

namespace AlviVel.Common.Algorithms
{
    public class LifeStageCalculator
    {
        private readonly CurrentAgeCalculator _currentAgeCalculator;

        public LifeStageCalculator(CurrentAgeCalculator currentAgeCalculator)
        {
            if (currentAgeCalculator == null)
                throw new ArgumentNullException(nameof(currentAgeCalculator));
            _currentAgeCalculator = currentAgeCalculator;
        }

        public LifeStage Calculate(Dog dog, TimeZoneInfo dogTimeZoneInfo)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (dogTimeZoneInfo == null) throw new ArgumentNullException(nameof(dogTimeZoneInfo));

            var ageInCalendarMonths =
                _currentAgeCalculator.InCalendarMonths(dog.DateOfBirth.Date, dogTimeZoneInfo);

            // Senior is tested first, so a dog past both thresholds is Senior. With adult from 12
            // and senior from 84, age 30 gives Adult, 90 gives Senior and 6 gives Puppy.
            if (ageInCalendarMonths >= dog.Breed.SeniorFromAgeInMonths)
                return LifeStage.Senior;
            if (ageInCalendarMonths >= dog.Breed.AdultFromAgeInMonths)
                return LifeStage.Adult;

            return LifeStage.Puppy;
        }
    }
}
