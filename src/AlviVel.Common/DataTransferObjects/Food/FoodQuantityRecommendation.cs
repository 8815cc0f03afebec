/*
 * Pairs a food recipe with the info describing its recommended quantity.
 */
namespace AlviVel.Common.DataTransferObjects.Food
{
    public class FoodQuantityRecommendation
    {
        public FoodRecipeDto FoodRecipe { get; set; }

        public FoodQuantityRecommendationInfo Info { get; set; }
    }
}
