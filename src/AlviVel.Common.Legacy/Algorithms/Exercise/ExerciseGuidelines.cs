/*
 * Derives a dog's daily exercise goal in minutes and its life stage. GetGuideline turns the birth
 * date into complete months and passes age, weight, breed and any overridden goal to
 * GuidelineAndStage. That method starts from the breed's daily minutes, tests puppy, then senior,
 * then obese, otherwise adult, adjusts the minutes and rounds them to a multiple of five.
 * GetComingOfAge supplies the puppy cutoff, which the distance code also uses.
 */
using System;
using System.Linq;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Algorithms.Exercise
{
    public class ExerciseGuidelineResult
    {
        public ExerciseGuidelineResult(int guideline, LifeStage stage, int overridenGoal)
        {
            Guideline = guideline;
            Stage = stage;
            OverridenGoal = overridenGoal;
        }

        public int Guideline { get; private set; }
        public LifeStage Stage { get; private set; }
        public int OverridenGoal { get; private set; }

        /// <summary>
        /// Zero means no override, so Goal falls back to the computed guideline.
        /// </summary>
        public bool IsOverriden()
        {
            return OverridenGoal != 0;
        }

        public int Goal()
        {
            return IsOverriden() ? OverridenGoal : Guideline;
        }
    }

    public class ExerciseGuidelines
    {
        public const int SMALL_DOG_THRESHOLD = 11;
        public const int LARGE_DOG_THRESHOLD = 41;

        //Age calculation for the end of puppy hood
        private const int COMING_OF_AGE_SMALL_DOG = 8;
        private const int COMING_OF_AGE_MEDIUM_DOG = 12;
        private const int COMING_OF_AGE_LARGE_DOG = 18;

        private const int MINUTES_PER_MONTH_OF_PUPPY_AGE = 5;

        // How long early before anticipated demise does the ramping of exercise goal start
        private const int SENIOR_MONTHS_BEFORE_EARLY_DEMISE = 24;

        public const double MAXIMUM_WEIGHT_MULTIPLIER = 1.2;
        private const double EXERCISE_MULTIPLIER_FOR_OBESE_DOG = 1;

        // How long to put at the target if no health problems due to old age
        private const int EXERCISE_GUIDELINE_FOR_A_VERY_SENIOR_DOG = 30;

        /// <summary>
        /// Gives the breed's minutes as an adult goal without checking age or weight, without
        /// rounding and with no override.
        /// </summary>
        public static ExerciseGuidelineResult GetAdultGuideline(Dog dog)
        {
            LifeStage stage = LifeStage.Adult;
            int result = dog.Breed.DailyExerciseMinutes;
            return new ExerciseGuidelineResult(result, stage, 0);
        }

        public static ExerciseGuidelineResult GetGuideline(Dog dog, Date calculationDate)
        {
            return GuidelineAndStage(calculationDate.NumberOfCompleteAverageMonthsFrom(dog.BirthDate), dog.Weight, dog.Breed,
                dog.OverridenGoal);
        }

        public static ExerciseGuidelineResult GuidelineAndStage(int age,
            double weight,
            DogBreed breed,
            int overridenGoal)
        {
            LifeStage stage = LifeStage.Adult;
            int result = breed.DailyExerciseMinutes;

            double comingOfAge = GetComingOfAge(breed);

            double monthsPerYear = ExerciseGuidelines.COMING_OF_AGE_MEDIUM_DOG;

            if (age < comingOfAge)
            {
                stage = LifeStage.Puppy;
                // Five minutes per month of age, at least one month, capped at the breed minutes:
                // a 3-month puppy of a 60-minute breed gets 15.
                result = Math.Min(result, Math.Max(age, 1) * MINUTES_PER_MONTH_OF_PUPPY_AGE);
            }
            else if (age >= (breed.MinimumLifespanYr * monthsPerYear) - SENIOR_MONTHS_BEFORE_EARLY_DEMISE)
            {
                stage = LifeStage.Senior;

                // Senior starts 24 months before the minimum lifespan, and from the lifespan
                // onward the goal is fixed at 30.
                if (age >= breed.MinimumLifespanYr * monthsPerYear)
                {
                    result = EXERCISE_GUIDELINE_FOR_A_VERY_SENIOR_DOG;
                }
                else
                {
                    // Add 2 years to make the multiplier reflect 100% by minimum life span instead of metabolic minimum life span
                    double seniorMultiplier = (age - (breed.MinimumLifespanYr * monthsPerYear) + SENIOR_MONTHS_BEFORE_EARLY_DEMISE) / (2.0 * monthsPerYear);

                    // Moves linearly from the breed minutes toward 30: a 10-year lifespan gives
                    // 120 months, so at 108 the multiplier is 12/24 = 0.5 and a 60-minute breed
                    // gets 45.
                    result = (int)(Math.Round(result + seniorMultiplier * (EXERCISE_GUIDELINE_FOR_A_VERY_SENIOR_DOG - result)));
                }
            }
            else if (weight >= ExerciseGuidelines.MAXIMUM_WEIGHT_MULTIPLIER * breed.MaximumWeightKg)
            {
                stage = LifeStage.Obese;
                result = (int)Math.Round(EXERCISE_MULTIPLIER_FOR_OBESE_DOG * result);
            }
            
            // Rounds to the nearest multiple of five: 47 becomes 45 and 48 becomes 50.
            result = ((int)Math.Round(result / 5.0))*5;
            return new ExerciseGuidelineResult(result, stage, overridenGoal);
        }

        public static int GetComingOfAge(DogBreed breed)
        {
            int comingOfAge;

            // Uses the midpoint of the breed's weight range, and 11 and 41 themselves count as
            // medium, so a 20–30 kg breed (25) comes of age at 12 months.
            double breedWeight = (breed.MinimumWeightKg + breed.MaximumWeightKg) / 2;

            if (breedWeight < SMALL_DOG_THRESHOLD)
            {
                comingOfAge = ExerciseGuidelines.COMING_OF_AGE_SMALL_DOG;
            }
            else if (breedWeight > LARGE_DOG_THRESHOLD)
            {
                comingOfAge = ExerciseGuidelines.COMING_OF_AGE_LARGE_DOG;
            }
            else
            {
                comingOfAge = ExerciseGuidelines.COMING_OF_AGE_MEDIUM_DOG;
            }

            return comingOfAge;
        }
    }
}
