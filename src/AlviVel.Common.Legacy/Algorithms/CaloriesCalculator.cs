/*
 * Estimates the calories a dog burns in each ten-minute block. Each constructor fixes two
 * per-block rates from weight, age, life stage and neuter state: a resting rate scaled from 70
 * times weight to the power 0.75 per day, and an effort coefficient proportional to weight.
 * GetCalories adds the resting rate to effort squared times that coefficient, so one calculator
 * serves every block for that dog and date.
 */
using System;
using AlviVel.Common.Legacy.Algorithms.Exercise;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Algorithms
{
    public class CaloriesCalculator
    {
        private const int MinutesPerBlock = 10;
        private const int MinutesPerDay = 24*60;

        private const double CalorieCalibration = 0.0001174;

        private readonly double _activeCaloriesPerBlockEffort;
        private readonly double _passiveCaloriesPerBlock;

        /// <summary>
        /// Takes dogWeightAt as the weight with no unit conversion, whereas the other constructor
        /// converts pounds to kilograms when the dog's unit is not kilograms.
        /// </summary>
        public CaloriesCalculator(Date date, Dog dog, double dogWeightAt)
        {
            ExerciseGuidelineResult guideline = ExerciseGuidelines.GetGuideline(dog, date);

            double weight = dogWeightAt;
            int months = date.NumberOfCompleteAverageMonthsFrom(dog.BirthDate);

            double caloriesPerDay = Math.Pow(weight, 0.75)*70;

            _activeCaloriesPerBlockEffort = CalorieCalibration*weight;

            // The first matching branch wins, so a dog under four complete months uses factor 3
            // even at Senior stage. Example: a neutered 10 kg adult gives 70 × 5.623 = 393.6 per
            // day, and 1.2 × 393.6 × 10 / 1440 ≈ 3.28 per block.
            if (months < 4)
            {
                _passiveCaloriesPerBlock = 3*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
            else if (guideline.Stage == Enums.LifeStage.Senior)
            {
                _passiveCaloriesPerBlock = 2*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
            else if (!dog.Neutered)
            {
                _passiveCaloriesPerBlock = 1.4*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
            else
            {
                _passiveCaloriesPerBlock = 1.2*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
        }

        public CaloriesCalculator(Date date, Dog dog)
        {
            ExerciseGuidelineResult guideline = ExerciseGuidelines.GetGuideline(dog, date);

            double weight = dog.WeightUnit == Enums.WeightUnit.Kilogram
                ? dog.Weight
                : Helpers.WeightConvert.PoundsToKilograms(dog.Weight);
            int months = date.NumberOfCompleteAverageMonthsFrom(dog.BirthDate);

            double caloriesPerDay = Math.Pow(weight, 0.75)*70;

            _activeCaloriesPerBlockEffort = CalorieCalibration*weight;

            if (months < 4)
            {
                _passiveCaloriesPerBlock = 3*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
            else if (guideline.Stage == Enums.LifeStage.Senior)
            {
                _passiveCaloriesPerBlock = 2*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
            else if (!dog.Neutered)
            {
                _passiveCaloriesPerBlock = 1.4*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
            else
            {
                _passiveCaloriesPerBlock = 1.2*caloriesPerDay*MinutesPerBlock/MinutesPerDay;
            }
        }

        public double GetCalories(int effort)
        {
            // Effort enters squared: at 10 kg the coefficient is 0.001174, so effort 20 adds 400 ×
            // 0.001174 ≈ 0.47 to the resting rate.
            return _passiveCaloriesPerBlock + (effort*effort*_activeCaloriesPerBlockEffort);
        }
    }
}
