/*
 * Wraps the food endpoints of the REST service for the signed-in user: fetching the recipe list,
 * fetching a dog's recommendation, and setting, replacing or clearing the recipe chosen for a dog.
 * Each public method first returns UserNotAuthorised when no credentials are stored. It then
 * builds an endpoint from the user id held in application state plus the current culture name,
 * sends the request, and turns the response into a typed Result with ExtractResponse. The two
 * reads go through PerformGet; the three writes build a Resource with MakeResource and call Post,
 * Put or Delete on the shared HTTP client directly.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Client.Service;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Food;
using AlviVel.Mobile.State;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Sdk.ClientApi;

namespace AlviVel.Mobile.Connections.API.Food
{
    /// <summary>
    /// Client for food recipes and per-dog recommendations. It always uses the AlviVel food range
    /// and the current culture name, so returned text follows the device language.
    /// </summary>
    public class FoodClientApi : AlviVelApiBase, IFoodClientApi
    {
        private readonly IApplicationState _applicationState;
        private readonly ICultureAccessor _cultureAccessor;

        public FoodClientApi(
            IAlviVelHttpClient httpClient,
            IStored<ITokenAuthCredentials> storedAuthCredentials,
            ISerialisation serialiser,
            IApplicationState applicationState,
            ICultureAccessor cultureAccessor,
            ILogger logger)
            : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
            _applicationState = applicationState;
            _cultureAccessor = cultureAccessor;
        }

        public async Task<Result<FoodRecommendationDto>> GetFoodRecommendation(Guid dogId)
        {
            // The guard runs before any endpoint is built, so with no stored credentials no
            // request is sent and UserId is never read.
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<FoodRecommendationDto>.Failure(ApiErrors.UserNotAuthorised);
            
            // Only the two read calls pass FoodRangeIds.AlviVel. The culture name, such as
            // "en-GB", is read fresh on every call, so a language change takes effect on the next
            // request.
            HttpResult result = await PerformGet(RestHandlerEndpoints.Food.GetFoodRecommendationForDog(_applicationState.UserId, FoodRangeIds.AlviVel, dogId, _cultureAccessor.GetCurrentCulture().Name));
            
            return ExtractResponse<FoodRecommendationDto>(result);
        }
        
        public async Task<Result<List<FoodRecipeDto>>> GetFoodRecipes()
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<List<FoodRecipeDto>>.Failure(ApiErrors.UserNotAuthorised);
            
            HttpResult result = await PerformGet(RestHandlerEndpoints.Food.GetFoodRecipes(_applicationState.UserId, FoodRangeIds.AlviVel, _cultureAccessor.GetCurrentCulture().Name));
            
            return ExtractResponse<List<FoodRecipeDto>>(result);
        }

        public async Task<Result<FoodRecommendationDto>> AddSelectedRecipe(Guid dogId, Guid newFoodId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<FoodRecommendationDto>.Failure(ApiErrors.UserNotAuthorised);
            
            // Add and replace build the same endpoint from SetFoodRecipeForDog and differ only in
            // the verb: Post here, Put in ReplaceSelectedRecipe. Both send an empty JSON body
            // because the food and dog ids travel in the path.
            Resource resource = await MakeResource(RestHandlerEndpoints.Food.SetFoodRecipeForDog(_applicationState.UserId, newFoodId, dogId, _cultureAccessor.GetCurrentCulture().Name));
            HttpResult result = await _httpClient.Post(resource, JsonBody.Empty);
            return ExtractResponse<FoodRecommendationDto>(result);
        }

        public async Task<Result<FoodRecommendationDto>> RemoveSelectedRecipe(Guid dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<FoodRecommendationDto>.Failure(ApiErrors.UserNotAuthorised);
            
            // Removing needs no food id; the Delete response is still read as a
            // FoodRecommendationDto, the same type that add and replace return.
            Resource resource = await MakeResource(RestHandlerEndpoints.Food.DeleteSelectedFoodRecipe(_applicationState.UserId, dogId, _cultureAccessor.GetCurrentCulture().Name));
            HttpResult result = await _httpClient.Delete(resource);
            return ExtractResponse<FoodRecommendationDto>(result);
        }

        public async Task<Result<FoodRecommendationDto>> ReplaceSelectedRecipe(Guid dogId, Guid newFoodId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<FoodRecommendationDto>.Failure(ApiErrors.UserNotAuthorised);
            
            Resource resource = await MakeResource(RestHandlerEndpoints.Food.SetFoodRecipeForDog(_applicationState.UserId, newFoodId, dogId, _cultureAccessor.GetCurrentCulture().Name));
            HttpResult result = await _httpClient.Put(resource, JsonBody.Empty);
            return ExtractResponse<FoodRecommendationDto>(result);
        }
    }
}
