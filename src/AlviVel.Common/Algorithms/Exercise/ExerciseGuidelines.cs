/*
 * Works out a dog's daily exercise recommendation in minutes and a life stage from its age in
 * months, weight in kilograms and breed data. GetGuideline derives those inputs from a Dog and a
 * date and hands them to GuidelineAndStage. GuidelineAndStage picks the stage using GetComingOfAge
 * and the breed's lifespan and weight ranges, adjusts the breed's daily goal, and rounds the
 * result to a multiple of five. GetAdultGuideline skips all of this and returns the breed goal
 * unrounded.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.Algorithms.Exercise
{
    public class ExerciseGuidelines
    {
        /// <summary>
        /// Public kilogram bounds for breed size, read by GetComingOfAge.
        /// </summary>
        public const int SMALL_DOG_THRESHOLD = 11;
        public const int LARGE_DOG_THRESHOLD = 41;

        private const int COMING_OF_AGE_SMALL_DOG = 8;
        private const int COMING_OF_AGE_MEDIUM_DOG = 12;
        private const int COMING_OF_AGE_LARGE_DOG = 18;

        /// <summary>
        /// Puppy minutes grow by five per month of age and are capped by the breed goal.
        /// </summary>
        private const int MINUTES_PER_MONTH_OF_PUPPY_AGE = 5;

        /// <summary>
        /// The senior stage begins this many months before the breed's minimum lifespan.
        /// </summary>
        private const int SENIOR_MONTHS_BEFORE_EARLY_DEMISE = 24;

        /// <summary>
        /// A dog counts as Obese once its weight reaches this multiple of the breed's maximum ideal
        /// weight, e.g. 1.2 × 30 kg = 36 kg.
        /// </summary>
        public const double MAXIMUM_WEIGHT_MULTIPLIER = 1.2;

        /// <summary>
        /// At 1.0 the Obese branch leaves the minutes unchanged and only sets the stage.
        /// </summary>
        private const double EXERCISE_MULTIPLIER_FOR_OBESE_DOG = 1.0;

        private const int EXERCISE_GUIDELINE_FOR_A_VERY_SENIOR_DOG = 30;

        public static ExerciseGuidelineResult GetAdultGuideline(Dog dog)
        {
            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            var lifeStage = LifeStage.Adult;

            // The stage is fixed to Adult and the override is passed as default. The breed goal is
            // returned without the five-minute rounding that GuidelineAndStage applies.
            return new ExerciseGuidelineResult(dog.Breed.DailyExerciseGoalInMinutes, lifeStage, default);
        }

        public static ExerciseGuidelineResult GetGuideline(Dog dog, Date calculationDate)
        {
            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            if (calculationDate == null)
            {
                throw new ArgumentNullException(nameof(calculationDate));
            }

            var ageInMonthsOn =
                calculationDate.NumberOfCompleteAverageMonthsFrom(dog.DateOfBirth.Date);

            // A missing override becomes 0 here.
            var overriddenActivityGoalInMinutes = dog.Settings.OverriddenActivityGoalInMinutes.OrElse(0);

            // Weight is converted to kilograms because the obese test compares it against the
            // breed's kilogram weight range.
            return GuidelineAndStage(
                ageInMonthsOn,
                dog.Weight.In(WeightUnit.Kilogram),
                dog.Breed,
                overriddenActivityGoalInMinutes);
        }

        public static ExerciseGuidelineResult GuidelineAndStage(
            int ageInMonths,
            double weight,
            DogBreed breed,
            int overridenGoal)
        {
            if (breed == null)
            {
                throw new ArgumentNullException(nameof(breed));
            }

            var lifeStage = LifeStage.Adult;
            var recommendationInMinutes = breed.DailyExerciseGoalInMinutes;

            var comingOfAgeInMonths = GetComingOfAge(breed);

            var monthsInAYear = 12;

            // Branch order matters: a dog young enough to be a puppy, or old enough to be senior,
            // is never marked Obese, whatever its weight.
            if (ageInMonths < comingOfAgeInMonths)
            {
                lifeStage = LifeStage.Puppy;

                // Example: a medium breed (coming of age at 12 months), age 4 months, breed goal
                // 60 gives min(60, 4 × 5) = 20. Ages of 0 or less are treated as 1 month, giving
                // 5.
                recommendationInMinutes =
                    Math.Min(
                        recommendationInMinutes,
                        Math.Max(ageInMonths, 1) * MINUTES_PER_MONTH_OF_PUPPY_AGE);
            }
            else if (ageInMonths >=
                     breed.LifespanRangeInYears.Minimum * monthsInAYear - SENIOR_MONTHS_BEFORE_EARLY_DEMISE)
            {
                // The senior window opens 24 months before the minimum lifespan; with a 10-year
                // minimum that is at 96 months.
                lifeStage = LifeStage.Senior;

                // In that example, at 120 months or more the goal becomes a flat 30 minutes.
                if (ageInMonths >= breed.LifespanRangeInYears.Minimum * monthsInAYear)
                {
                    recommendationInMinutes = EXERCISE_GUIDELINE_FOR_A_VERY_SENIOR_DOG;
                }
                else
                {
                    // Moves linearly from the breed goal at the start of the window toward 30 at
                    // its end. Example: minimum lifespan 10 years, age 108 months: 108 − 120 + 24
                    // = 12 months in, coefficient 0.5, and a goal of 60 becomes 60 + 0.5 × (30 −
                    // 60) = 45. A goal below 30 rises toward 30 instead.
                    var monthsIntoSeniorWindow = ageInMonths -
                              breed.LifespanRangeInYears.Minimum * monthsInAYear +
                              SENIOR_MONTHS_BEFORE_EARLY_DEMISE;

                    var gradientCoefficient = monthsIntoSeniorWindow / (double)SENIOR_MONTHS_BEFORE_EARLY_DEMISE;

                    recommendationInMinutes =
                        (int)
                        Math.Round(
                            recommendationInMinutes +
                            gradientCoefficient * (EXERCISE_GUIDELINE_FOR_A_VERY_SENIOR_DOG - recommendationInMinutes));
                }
            }
            else if (weight >= MAXIMUM_WEIGHT_MULTIPLIER * breed.WeightRangeInKg.Maximum)
            {
                lifeStage = LifeStage.Obese;

                recommendationInMinutes = (int)Math.Round(EXERCISE_MULTIPLIER_FOR_OBESE_DOG * recommendationInMinutes);
            }

            // Rounds to the nearest multiple of 5 for every stage: 62 → 12.4 → 60, and 63 → 12.6 →
            // 65. An integer divided by 5.0 never lands exactly on .5, so midpoint rounding never
            // comes into play.
            recommendationInMinutes = (int)Math.Round(recommendationInMinutes / 5.0) * 5;

            // overridenGoal is passed through untouched and does not change the computed minutes.
            return new ExerciseGuidelineResult(recommendationInMinutes, lifeStage, overridenGoal);
        }

        public static int GetComingOfAge(DogBreed breed)
        {
            if (breed == null)
            {
                throw new ArgumentNullException(nameof(breed));
            }

            int comingOfAge;

            // Size is judged by the GetMidpoint value of the ideal weight range in kilograms:
            // below 11 is small (8 months), above 41 is large (18 months), and anything else is
            // medium (12 months), so exactly 11 or 41 counts as medium.
            var midpointInIdealBodyWeightInKg = breed.WeightRangeInKg.GetMidpoint();

            if (midpointInIdealBodyWeightInKg < SMALL_DOG_THRESHOLD) //small breed
            {
                comingOfAge = COMING_OF_AGE_SMALL_DOG;
            }
            else if (midpointInIdealBodyWeightInKg > LARGE_DOG_THRESHOLD) //large breed
            {
                comingOfAge = COMING_OF_AGE_LARGE_DOG;
            }
            else //medium breed
            {
                comingOfAge = COMING_OF_AGE_MEDIUM_DOG;
            }

            return comingOfAge;
        }
    }
}
