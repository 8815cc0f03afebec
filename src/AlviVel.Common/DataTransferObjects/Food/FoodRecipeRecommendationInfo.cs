/*
 * Data holder for a recipe recommendation: life stage, weight explanation and status, age, adult
 * and senior thresholds (one in months, the other in years), and an optional fallback recipe name
 * held as a Maybe.
 */
using AlviVel.Common.Enums.Food;
using AlviVel.Common.Enums.Physiological;

using AlviVel.Maybe;

namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodRecipeRecommendationInfo
    {
        public LifeStage LifeStage { get; set; }

        public WeightExplanation WeightExplanation { get; set; }

        public IdealWeightStatus WeightStatus { get; set; }

        public int AdultFromMonths { get; set; }

        public int SeniorFromYears { get; set; }

        public Maybe<string> FallbackRecipeBinomialName { get; set; }

        public Age Age { get; set; }
    }
}
