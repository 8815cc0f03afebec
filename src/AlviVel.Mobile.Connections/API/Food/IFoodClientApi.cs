/*
 * Declares the async client contract for food: listing recipes, and reading, adding, removing or
 * replacing a dog's selected recipe. Each of the three changes returns a FoodRecommendationDto,
 * the same type GetFoodRecommendation returns.
 */
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Shared.Monad;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Food
{
    public interface IFoodClientApi
    {
        Task<Result<List<FoodRecipeDto>>> GetFoodRecipes();
        Task<Result<FoodRecommendationDto>> GetFoodRecommendation(Guid dogId);
        Task<Result<FoodRecommendationDto>> AddSelectedRecipe(Guid dogId, Guid newFoodId);
        Task<Result<FoodRecommendationDto>> RemoveSelectedRecipe(Guid dogId);
        Task<Result<FoodRecommendationDto>> ReplaceSelectedRecipe(Guid dogId, Guid newFoodId);
    }
}
