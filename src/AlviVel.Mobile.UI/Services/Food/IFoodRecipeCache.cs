/*
 * Declares a cache whose Get takes no key and returns a Result of a FoodRecipeDto list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;

namespace AlviVel.Mobile.UI.Services.Food
{
    public interface IFoodRecipeCache : IInvalidatableCache
    {
        Task<Result<List<FoodRecipeDto>>> Get();
    }
}
