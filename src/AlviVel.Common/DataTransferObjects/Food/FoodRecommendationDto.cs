/*
 * Combines a recipe recommendation with a quantity recommendation and a monitor type, both wrapped
 * in Maybe, so either can be absent without using null.
 */
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodRecommendationDto
    {
        public FoodRecipeRecommendation RecipeRecommendation { get; set; }

        public Maybe<FoodQuantityRecommendation> QuantityRecommendation { get; set; }

        public Maybe<MonitorType> MonitorType { get; set; }
    }
}
