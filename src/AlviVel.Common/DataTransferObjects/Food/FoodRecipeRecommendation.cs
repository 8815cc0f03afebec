/*
 * Pairs a food recipe with the info describing its recommendation.
 */
namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodRecipeRecommendation
    {
        public FoodRecipeDto FoodRecipe { get; set; }

        public FoodRecipeRecommendationInfo Info { get; set; }
    }
}
