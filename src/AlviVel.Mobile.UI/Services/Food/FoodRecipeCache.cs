/*
 * Serves the food recipe list through a timed cache built with GetInner as its loader and a
 * ten-minute time to live. Invalidate forwards to that cache so a later Get can reload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Food;
using AlviVel.Sdk.Caching;

namespace AlviVel.Mobile.UI.Services.Food
{
    public class FoodRecipeCache : IFoodRecipeCache, IInvalidatableCache
    {
        private readonly ITimedCache<List<FoodRecipeDto>> _timedCache;
        private IFoodClientApi _foodClientApi;

        /// <summary>
        /// This is static and shared by every instance, and it is read only when each cache is
        /// created.
        /// </summary>
        private static TimePeriod TimeToLive = TimePeriod.FromMinutes(10);
        
        public FoodRecipeCache(
            IFoodClientApi foodClientApi ,         
            ITimedCacheFactory timedCacheFactory)
        {
            _foodClientApi = foodClientApi;
            // The API is reached only through this loader, so Get returns whatever Result the
            // loader produced, whether success or failure.
            _timedCache = timedCacheFactory.Create(GetInner, TimeToLive);
        }

        public async Task<Result<List<FoodRecipeDto>>> Get()
        {
            return await _timedCache.Get();
        }

        private async Task<Result<List<FoodRecipeDto>>> GetInner()
        {
            return await _foodClientApi.GetFoodRecipes();
        }


        public async Task Invalidate()
        {
            await _timedCache.Invalidate();
        }
    }
}
