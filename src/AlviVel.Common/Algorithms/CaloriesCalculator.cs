/*
 * Estimates calories for one ten-minute block of a dog's activity. The constructor fixes a passive
 * amount per block from weight and an age-dependent multiplier, plus an active factor per unit of
 * squared effort; GetCalories adds the two for a given effort. The two constructors differ only in
 * where the weight comes from: an explicit value, or the dog's Weight converted to kilograms.
 * Neither keeps the date or the dog after construction.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Algorithms.Exercise;
using AlviVel.Common.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Algorithms
{
    public class CaloriesCalculator
    {
        private const int MinutesPerBlock = 10;
        private const int MinutesPerDay = 1440;
        private const double CalorieCalibration = 0.0001174;

        /// <summary>
        /// Set to CalorieCalibration times weight, e.g. 16 kg gives 0.0018784.
        /// </summary>
        private readonly double _activeCaloriesPerBlockEffort;
        private readonly double _passiveCaloriesPerBlock;

        /// <summary>
        /// The weight is taken from dogWeightAt, in the role the kilogram weight plays in the other
        /// constructor; the dog's own Weight is not read.
        /// </summary>
        public CaloriesCalculator(Date date, Dog dog, double dogWeightAt)
        {
            if (date == null) throw new ArgumentNullException(nameof(date));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            // Only the guideline's Stage is used, to separate puppies from older dogs once the age
            // reaches 4 months.
            var exerciseGuideline = ExerciseGuidelines.GetGuideline(dog, date);
            var dogWeight = dogWeightAt;
            var dogMonths = date.NumberOfCompleteAverageMonthsFrom(dog.DateOfBirth.Date);

            // e.g. 16 kg: 16^0.75 = 8, so bmr = 560; the branches below scale it by 3, 2, 1.4 or
            // 1.2 and keep the 10/1440 share, so a neutered non-puppy gets 1.2 * 560 * 10 / 1440 ≈
            // 4.67 per block.
            var bmr = Math.Pow(dogWeight, 0.75) * 70;

            _activeCaloriesPerBlockEffort = CalorieCalibration * dogWeight;

            // Under 4 complete average months uses 3 whatever the stage or neutering; otherwise
            // puppy stage uses 2, then an intact dog 1.4 and a neutered dog 1.2.
            if (dogMonths < 4)
            {
                _passiveCaloriesPerBlock = 3 * bmr * MinutesPerBlock / MinutesPerDay;
            }
            else
            {
                if (exerciseGuideline.Stage == LifeStage.Puppy)
                {
                    _passiveCaloriesPerBlock = 2 * bmr * MinutesPerBlock / MinutesPerDay;
                }
                else
                {
                    if (dog.IsNeutered == false)
                    {
                        _passiveCaloriesPerBlock = 1.4 * bmr * MinutesPerBlock / MinutesPerDay;
                    }
                    else
                    {
                        _passiveCaloriesPerBlock = 1.2 * bmr * MinutesPerBlock / MinutesPerDay;
                    }
                }
            }
        }

        /// <summary>
        /// Same calculation as the other constructor, with the weight read from dog.Weight in
        /// kilograms.
        /// </summary>
        public CaloriesCalculator(Date date, Dog dog)
        {
            if (date == null) throw new ArgumentNullException(nameof(date));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            var exerciseGuideline = ExerciseGuidelines.GetGuideline(dog, date);
            var dogWeight = dog.Weight.In(WeightUnit.Kilogram);
            var dogMonths = date.NumberOfCompleteAverageMonthsFrom(dog.DateOfBirth.Date);

            var bmr = Math.Pow(dogWeight, 0.75) * 70;

            _activeCaloriesPerBlockEffort = CalorieCalibration * dogWeight;

            if (dogMonths < 4)
            {
                _passiveCaloriesPerBlock = 3 * bmr * MinutesPerBlock / MinutesPerDay;
            }
            else
            {
                if (exerciseGuideline.Stage == LifeStage.Puppy)
                {
                    _passiveCaloriesPerBlock = 2 * bmr * MinutesPerBlock / MinutesPerDay;
                }
                else
                {
                    if (dog.IsNeutered == false)
                    {
                        _passiveCaloriesPerBlock = 1.4 * bmr * MinutesPerBlock / MinutesPerDay;
                    }
                    else
                    {
                        _passiveCaloriesPerBlock = 1.2 * bmr * MinutesPerBlock / MinutesPerDay;
                    }
                }
            }
        }

        /// <summary>
        /// Passive share plus effort squared times the active factor. Doubling effort quadruples
        /// the active part, and a negative effort gives the same result as its positive. Example at
        /// 16 kg and effort 10: 4.67 + 100 * 0.0018784 ≈ 4.85.
        /// </summary>
        public double GetCalories(int effort)
        {
            return _passiveCaloriesPerBlock + effort * effort * _activeCaloriesPerBlockEffort;
        }
    }
}
