/*
 * Converts a dog's step count into kilometres. DistanceCalculator wraps the dog's birth date and
 * breed in a DistanceDog, asks it for the stride length on the given date, and fixes a per-step
 * distance. DistanceDog scales the breed's default stride down for dogs younger than the breed's
 * adult age, which DistanceDogBreed derives from the coming-of-age months in ExerciseGuidelines.
 */
using System;
using AlviVel.Common.Legacy.Algorithms.Exercise;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Helpers;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Algorithms
{
    public class DistanceCalculator
    {
        private const int MetresPerKilometre = 1000;
        private const int StepsPerStride = 4;
        private readonly double _kilometresPerStep;

        public DistanceCalculator(Dog dog, Date date)
        {
            if (date.IsUndefined)
            {
                throw new ArgumentException("date");
            }

            var distanceDog = new DistanceDog(dog?.BirthDate, new DistanceDogBreed(dog.Breed));

            // One stride spans four steps: a 0.8 m stride gives 0.2 m, or 0.0002 km, per step, so
            // 5000 steps make 1 km.
            double metresPerStride = distanceDog.GetStrideLengthOn(date)/StepsPerStride;
            _kilometresPerStep = metresPerStride/MetresPerKilometre;
        }

        public double GetDistanceInKilometresFromStepCount(int stepCount)
        {
            return stepCount*_kilometresPerStep;
        }
    }

    public class DistanceDog
    {
        private readonly Date _birthDate;
        private readonly DistanceDogBreed _breed;

        public DistanceDog(Date birthDate, DistanceDogBreed breed)
        {
            // A null birth date is rejected here, so every age calculation below has a date to
            // count from.
            _birthDate = birthDate ?? throw new ArgumentNullException(nameof(birthDate));
            _breed = breed ?? throw new ArgumentNullException(nameof(breed));
        }

        public DistanceDogBreed Breed
        {
            get { return _breed; }
        }

        public int AgeInDaysOn(Date date)
        {
            return date.NumberOfDaysSince(_birthDate);
        }

        public bool IsAdultOn(Date date)
        {
            int ageInDaysOnDate = AgeInDaysOn(date);
            return ageInDaysOnDate >= _breed.MinimumAdultAgeInDays;
        }

        private const double DaysOfGrowthBeforeBirth = 30.4375;

        public double GetStrideLengthOn(Date date)
        {
            if (IsAdultOn(date)) return Breed.DefaultStrideLengthM;
            // Only reached by dogs not yet adult; dates before birth give a zero stride.
            if (date < _birthDate) return 0.0;

            double minimumAdultAgeInDays = _breed.MinimumAdultAgeInDays;
            // Holds the days still left until adulthood, so the reduction shrinks as the dog ages.
            // Example: adult at 365.25 days and age 100 gives 265.25 / 395.69 ≈ 0.670, squared
            // 0.449, so the stride is about 55% of the default; at birth it is about 15%.
            double ageInDays = minimumAdultAgeInDays - AgeInDaysOn(date);
            double daysFromZeroToBirthToMaturity = minimumAdultAgeInDays + DaysOfGrowthBeforeBirth;

            double portionGrown = ageInDays/daysFromZeroToBirthToMaturity;
            return _breed.DefaultStrideLengthM*(1 - (portionGrown*portionGrown));
        }
    }

    public class DistanceDogBreed
    {
        private readonly double _defaultStrideLengthM;
        private readonly DogBreed _dogBreed;

        public DistanceDogBreed(DogBreed breed)
        {
            _dogBreed = breed ?? throw new ArgumentNullException(nameof(breed));
            _defaultStrideLengthM = breed.DefaultStrideLengthM;
        }

        public double DefaultStrideLengthM
        {
            get {return _defaultStrideLengthM;}
        }

        private double MinimumWeight;
        private double MaximumWeight;

        private const double DaysGrowingUpPerMonthOfLifespan = 30.4375;

        public double MinimumAdultAgeInDays
        {
            // Months from GetComingOfAge times the average month length: 12 months gives 365.25
            // days.
            get { return ExerciseGuidelines.GetComingOfAge(_dogBreed) * DaysGrowingUpPerMonthOfLifespan; }
        }


    }
}
