/*
 * Settable data holder for a quantity recommendation. It covers the subject's breed, age, gender,
 * neuter state and weights, the calorie figures, a gram amount, the target weight and its source,
 * weight-record freshness, and the weight unit. Nothing here is computed or validated. Only Breed
 * is marked NotNull for NullGuard, and IdealWeight is a Maybe, so an absent ideal weight is
 * expressed without null.
 */
using NullGuard;

using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Physiological;
using LifeStage = AlviVel.Common.Enums.Physiological.LifeStage;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodQuantityRecommendationInfo
    {
        [NotNull]
        public string Breed { get; set; }

        public Age Age { get; set; }

        public Gender Gender { get; set; }

        public bool IsNeutered { get; set; }

        public Weight CurrentWeight { get; set; }

        public LifeStage LifeStage { get; set; }

        public Maybe<Weight> IdealWeight { get; set; }

        public ActivityDataSufficiency ActivityDataSufficiency { get; set; }

        public int ActiveCaloriesPerDay { get; set; }

        public int RestingCaloriesPerDay { get; set; }

        public int TotalCaloriesPerDay { get; set; }

        public int AmountInGrams { get; set; }

        public Weight TargetWeight { get; set; }

        public TargetWeightSource TargetWeightSource { get; set; }

        public IdealWeightStatus IdealWeightStatus { get; set; }

        public bool HasStaleWeightRecord { get; set; }

        public int DaysSinceLastWeightRecorded { get; set; }

        public int AdultFromMonths { get; set; }

        public double MinimumFeedingRequirementMultiplier { get; set; }

        public double TreatingFraction { get; set; }

        public WeightUnit WeightUnit { get; set; }
    }
}
