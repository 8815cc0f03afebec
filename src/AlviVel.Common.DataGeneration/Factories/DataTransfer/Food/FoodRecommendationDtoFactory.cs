/*
 * Supplies two FoodRecommendationDto fixtures for the same adult, male, neutered Cocker Spaniel
 * aged four years seven months, weighing 23.2 kg with a 25.7 kg target. Each pairs a recipe
 * recommendation with a quantity recommendation, and both use FoodRecipeDtoFactory.Default. The
 * quantity part is wrapped as a present Maybe, and the monitor type is a present Maybe of the
 * enum's default member rather than Nothing. The LifeStage alias makes the name mean the
 * Physiological enum rather than any other imported LifeStage.
 */
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Food;
using AlviVel.Common.Enums.Physiological;
using LifeStage = AlviVel.Common.Enums.Physiological.LifeStage;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.DataTransfer.Food
{
    /// <summary>
    /// Both getters build a fresh object graph on every read, so a test may change one result
    /// without affecting the next.
    /// </summary>
    public static class FoodRecommendationDtoFactory
    {
        /// <summary>
        /// A successful recommendation.
        /// </summary>
        public static FoodRecommendationDto AsRecommended 
        {
            // AsRecommended leaves TotalCaloriesPerDay unset, so it keeps its default. Use
            // AsSpecified when a test needs the total.
            get
            {
                // Read once and reused, so both recommendations and the fallback binomial name
                // come from the same recipe reference. AsSpecified instead reads
                // FoodRecipeDtoFactory.Default three separate times.
                var recipe = FoodRecipeDtoFactory.Default;
                // The two info blocks are set independently. The recipe info gives AdultFromMonths
                // 12 and status Ideal, while the quantity info gives 18 and Underweight.
                // IdealWeight is Nothing, whereas FallbackRecipeBinomialName is present.
                return new FoodRecommendationDto
                {
                    RecipeRecommendation = new FoodRecipeRecommendation
                    {
                        FoodRecipe = recipe,
                        Info = new FoodRecipeRecommendationInfo
                        {
                            LifeStage = LifeStage.Adult,
                            WeightExplanation = WeightExplanation.Ideal,
                            WeightStatus = IdealWeightStatus.Ideal,
                            SeniorFromYears = 8,
                            AdultFromMonths = 12,
                            FallbackRecipeBinomialName = recipe.BinomialName.ToMaybe(),
                            Age = new Age { Years = 4, Months = 7 }
                        }
                    },
                    QuantityRecommendation = new FoodQuantityRecommendation
                    {
                        FoodRecipe = recipe,
                        Info = new FoodQuantityRecommendationInfo
                        {
                            Breed = "Cocker Spaniel",
                            Age = new Age { Years = 4, Months = 7 },
                            LifeStage = LifeStage.Adult,
                            Gender = Gender.Male,
                            IsNeutered = true,
                            CurrentWeight = Weight.From(WeightUnit.Kilogram, 23.2),
                            IdealWeight = Maybe<Weight>.Nothing,
                            ActiveCaloriesPerDay = 239,
                            ActivityDataSufficiency = ActivityDataSufficiency.NoMonitor,
                            RestingCaloriesPerDay = 123,
                            AmountInGrams = 985,
                            TargetWeight = Weight.From(WeightUnit.Kilogram, 25.7),
                            TargetWeightSource = TargetWeightSource.CurrentWeight,
                            IdealWeightStatus = IdealWeightStatus.Underweight,
                            HasStaleWeightRecord = false,
                            DaysSinceLastWeightRecorded = 0,
                            AdultFromMonths = 18,
                            MinimumFeedingRequirementMultiplier = 1.15,
                            TreatingFraction = 0.1,
                            WeightUnit = WeightUnit.Kilogram
                        }
                    }.ToMaybe(),
                    MonitorType = default(MonitorType).ToMaybe()
                };
            }
        }
        
        /// <summary>
        /// A successful recommendation that also states the total calories per day.
        /// </summary>
        public static FoodRecommendationDto AsSpecified 
        {
            // The total is the sum of the two parts: 239 active plus 123 resting calories gives
            // TotalCaloriesPerDay 362.
            get
            {
                // Apart from TotalCaloriesPerDay and the separate recipe reads, every value set
                // here matches AsRecommended.
                return new FoodRecommendationDto
                {
                    RecipeRecommendation = new FoodRecipeRecommendation
                    {
                        FoodRecipe = FoodRecipeDtoFactory.Default,
                        Info = new FoodRecipeRecommendationInfo
                        {
                            LifeStage = LifeStage.Adult,
                            WeightExplanation = WeightExplanation.Ideal,
                            WeightStatus = IdealWeightStatus.Ideal,
                            SeniorFromYears = 8,
                            AdultFromMonths = 12,
                            FallbackRecipeBinomialName = FoodRecipeDtoFactory.Default.BinomialName.ToMaybe(),
                            Age = new Age { Years = 4, Months = 7 }
                        }
                    },
                    QuantityRecommendation = new FoodQuantityRecommendation
                    {
                        FoodRecipe = FoodRecipeDtoFactory.Default,
                        Info = new FoodQuantityRecommendationInfo
                        {
                            Breed = "Cocker Spaniel",
                            Age = new Age { Years = 4, Months = 7 },
                            LifeStage = LifeStage.Adult,
                            Gender = Gender.Male,
                            IsNeutered = true,
                            CurrentWeight = Weight.From(WeightUnit.Kilogram, 23.2),
                            IdealWeight = Maybe<Weight>.Nothing,
                            ActiveCaloriesPerDay = 239,
                            ActivityDataSufficiency = ActivityDataSufficiency.NoMonitor,
                            RestingCaloriesPerDay = 123,
                            TotalCaloriesPerDay = 362,
                            AmountInGrams = 985,
                            TargetWeight = Weight.From(WeightUnit.Kilogram, 25.7),
                            TargetWeightSource = TargetWeightSource.CurrentWeight,
                            IdealWeightStatus = IdealWeightStatus.Underweight,
                            HasStaleWeightRecord = false,
                            DaysSinceLastWeightRecorded = 0,
                            AdultFromMonths = 18,
                            MinimumFeedingRequirementMultiplier = 1.15,
                            TreatingFraction = 0.1,
                            WeightUnit = WeightUnit.Kilogram
                        }
                    }.ToMaybe(),
                    MonitorType = default(MonitorType).ToMaybe()
                };
            }
        }
    }
}
