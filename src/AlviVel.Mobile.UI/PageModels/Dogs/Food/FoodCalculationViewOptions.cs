/*
 * Turns a food quantity recommendation into display-ready strings, flags and ordered value lists
 * for a dog's food calculation page. The constructor reads everything once from the
 * recommendation's Info and FoodRecipe. Weights pass through GetRoundedWeightString so the current
 * and ideal weights share the same unit and format. Values are fixed after construction except
 * CurrentWeightWithUnit, which also has a setter.
 */
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.Utilities;
using System;
using System.Collections.Generic;
using System.Text;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    using LifeStage = AlviVel.Common.Enums.Physiological.LifeStage;
    using Weight = AlviVel.Common.UnitOfMeasure.Weight;

    public class FoodCalculationViewOptions
    {
        public FoodCalculationViewOptions(IAgeFormatter ageFormatter, FoodQuantityRecommendation calculation)
        {            
            // Only a Sufficient activity-data value yields the measured text; any other value
            // shows the estimated text.
            ActivityLevel = calculation.Info.ActivityDataSufficiency == ActivityDataSufficiency.Sufficient ? FoodResources.CalculationPageInfoActivityLevelMeasured : FoodResources.CalculationPageInfoActivityLevelEstimated;                        
            // A null ideal weight shows the not-set text instead of a formatted weight.
            IdealWeightWithUnitOrNotSetDisplay = calculation.Info.IdealWeight.HasValue ? GetRoundedWeightString(calculation.Info.IdealWeight.Value, calculation.Info.WeightUnit) : FoodResources.CalculationPageInfoIdealWeightNotSet;
            CurrentWeightWithUnit = GetRoundedWeightString(calculation.Info.CurrentWeight, calculation.Info.WeightUnit);
            // Any gender other than Female falls into the male branch, and neutered status then
            // picks between the two texts.
            Sex = calculation.Info.Gender == Gender.Female ? (calculation.Info.IsNeutered ? FoodResources.CalculationPageInfoNeuteredFemale : FoodResources.CalculationPageInfoUnneuteredFemale) : (calculation.Info.IsNeutered ? FoodResources.CalculationPageInfoNeuteredMale : FoodResources.CalculationPageInfoUnneuteredMale);            
            Age = ageFormatter.Format(calculation.Info.Age);
            IsPuppy = calculation.Info.LifeStage == LifeStage.Puppy;
            // Only one of PuppyUntilMonths and IdealWeightButtonText is assigned, so the other
            // keeps its default (0 or null) for the life stage shown.
            if(IsPuppy)
            {                
                PuppyUntilMonths = calculation.Info.AdultFromMonths;                
            }
            else
            {
                IdealWeightButtonText = calculation.Info.IdealWeightStatus == IdealWeightStatus.IdealWeightNotSet ? FoodResources.FoodRecipeInfoPageSetIdealButton : FoodResources.FoodRecipeInfoPageChangeIdealButton;
            }

            // Set to false first so that only the Obese, Overweight and OverIdeal cases below turn
            // it true.
            DogAboveIdealWeight = false;
            // A status not listed in any case leaves DailyNeedBlock1 null.
            switch (calculation.Info.IdealWeightStatus)
            {                
                case IdealWeightStatus.TooYoung:
                    DailyNeedBlock1 = FoodResources.CalculationPageNeedBlock1IsPuppy;                    
                    break;
                case IdealWeightStatus.IdealWeightNotSet:                
                    DailyNeedBlock1 = FoodResources.CalculationPageNeedBlock1IdealWeightNotSet;                                        
                    break;
                case IdealWeightStatus.Obese:
                case IdealWeightStatus.Overweight:
                case IdealWeightStatus.OverIdeal:
                    DailyNeedBlock1 = FoodResources.CalculationPageNeedBlock1AboveIdealWeight;
                    DogAboveIdealWeight = true;                    
                    break;                
                case IdealWeightStatus.Ideal:
                    DailyNeedBlock1 = FoodResources.CalculationPageNeedBlock1CloseToIdealWeight;                    
                    break;                
                case IdealWeightStatus.UnderIdeal:
                case IdealWeightStatus.Underweight:                
                    DailyNeedBlock1 = FoodResources.CalculationPageNeedBlock1BelowIdealWeight;                    
                    break;                
            }         

            // The cast truncates rather than rounds. For example, a fraction of 0.157 gives 15.7,
            // which is stored as 15.
            var treatingPercentage = (int)(calculation.Info.TreatingFraction * 100);

            // The order here is range name, recipe name, energy density and treat percentage, so a
            // reorder shifts every value that consumers read by position.
            CurrentFoodInfoArgs = new List<object>
            {
                calculation.FoodRecipe.FoodRange.Name,
                calculation.FoodRecipe.Name,
                calculation.FoodRecipe.EnergyDensityKCalPerGram,
                treatingPercentage
            };

            DailyNeedCaloriesPerDayArgs = new List<object>
            {
                calculation.Info.RestingCaloriesPerDay,
                calculation.Info.ActiveCaloriesPerDay,
                calculation.Info.TotalCaloriesPerDay
            };

            var multiplyer = calculation.Info.MinimumFeedingRequirementMultiplier;
            // The multiplier is turned into the percentage above 1, rounded before the cast. For
            // example, 1.25 gives 25, stored as "25". A multiplier below 1 gives a negative
            // number, and Math.Round sends midpoints to the even integer.
            MinimumFeedingRequirementAsPercentage = ((int)Math.Round((multiplyer-1) * 100)).ToString();

            // This list reuses the percentage string computed above, so it shares that rounding
            // and holds a string rather than a number.
            DailyNeedCaloriesPerDayOverweightArgs = new List<object>
            {
                calculation.Info.RestingCaloriesPerDay,
                MinimumFeedingRequirementAsPercentage,
                calculation.Info.TotalCaloriesPerDay
            };

            // The values run from total calories through treat share and energy density to the
            // resulting grams.
            DailyNeedGramsPerDayArgs = new List<object>
            {
                calculation.Info.TotalCaloriesPerDay,
                treatingPercentage,
                calculation.FoodRecipe.EnergyDensityKCalPerGram,
                calculation.Info.AmountInGrams
            };
        }

        /// <summary>
        /// Expresses the weight in the requested unit, rounds it, and appends the unit label. The
        /// N1 format keeps exactly one decimal in the current culture, so 12 shows as "12.0".
        /// </summary>
        private string GetRoundedWeightString(Weight weight, WeightUnit unit)
        {
            var converter = new WeightUnitToTextConverter();
            var rounded = AlviVel.Mobile.Utilities.Utilities.WeightHelper.RoundToOneDecimalPlace(weight.In(unit));
            // The converter is called with null target type, parameter and culture, so only the
            // unit value selects the label.
            var unitText = converter.Convert(unit, null, null, null);
            return $"{rounded.ToString("N1")} {unitText}";
        }

        public string IdealWeightButtonText { get; }
        public string ActivityLevel { get; }
        public string IdealWeightWithUnitOrNotSetDisplay { get; }
        public string Sex { get; }
        public string Age { get; }
        public bool IsPuppy { get; }
        public bool DogAboveIdealWeight { get; }
        public string MinimumFeedingRequirementAsPercentage { get; }
        public string DailyNeedBlock1 { get; }
        public List<object> DailyNeedCaloriesPerDayArgs { get; }
        public List<object> CurrentFoodInfoArgs { get; }
        public List<object> DailyNeedGramsPerDayArgs { get; }
        public List<object> DailyNeedCaloriesPerDayOverweightArgs { get; }
        public int PuppyUntilMonths { get; }
        /// <summary>
        /// This is the only property with a setter, so it can be replaced after construction.
        /// </summary>
        public string CurrentWeightWithUnit { get; set; }
    }
}
