/*
 * Downloads pre-load data for the current user and uploads a batch of fetch records, returning the
 * server's processed results. Unlike the other client APIs, it does not derive from
 * AlviVelApiBase. Each method reads the stored credentials, builds an authenticated relative
 * resource from a user-scoped endpoint, calls the HTTP client directly and deserialises the body
 * on success. Both methods return UserNotAuthorised before any request when no credentials are
 * stored. On a failed call, they pass on the HTTP result's error.
 */
using AlviVel.Mobile.State;
using AlviVel.Activity.AppService.DataTransfer;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Client.Auth;
using System.Net.Http;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Error.Errors;

namespace AlviVel.Mobile.Connections.API.Fetch
{
    public class FetchDataApi : IFetchDataApi
    {
        private readonly IAlviVelHttpClient _alviVelHttpClient;
        private readonly IStored<ITokenAuthCredentials> _storedAuthCredentials;
        private readonly ISerialisation _serialiser;
        private readonly IApplicationState _applicationState;

        public FetchDataApi(
            IStored<ITokenAuthCredentials> storedAuthCredentials, 
            ISerialisation serialisation, 
            IApplicationState applicationState,
            IAlviVelHttpClient httpClient)
        {
            _storedAuthCredentials = storedAuthCredentials;
            _serialiser = serialisation;
            _applicationState = applicationState;
            _alviVelHttpClient = httpClient;
        }
        
        /// <summary>
        /// Sends a single GET with no retry; a successful reply yields the deserialised
        /// PreLoadDataDto.
        /// </summary>
        public async Task<Result<PreLoadDataDto>> PreLoad()
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<PreLoadDataDto>.Failure(ApiErrors.UserNotAuthorised);

            var userId = _applicationState.UserId;
            var credentials = (await _storedAuthCredentials.Get()).Data.Value;
            var uri = new Uri(RestEndpoints.FetchPreLoad(userId), UriKind.Relative);
            var resource = Resource.ForHttpAuthCredentials(uri, credentials);
            var result = await _alviVelHttpClient.Get(resource);

            if (result.Succeeded)
            {
                var stringContent = result.ContentAsString();
                var responseObject = _serialiser.Deserialise<PreLoadDataDto>(stringContent);
                return Result.Success(responseObject);
            }

            return Result<PreLoadDataDto>.Failure(result.Error.Value);
        }

        public async Task<Result<ProcessedFetchDataDto>> Upload(List<FetchDto> fetches)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<ProcessedFetchDataDto>.Failure(ApiErrors.UserNotAuthorised);
            
            // An empty batch returns an empty processed result without any request. Because the
            // credentials check comes first, an empty batch with no stored credentials still fails
            // with UserNotAuthorised.
            if (fetches.Count == 0)
                return Result<ProcessedFetchDataDto>.Success(new ProcessedFetchDataDto { Fetches = new List<ProcessedFetchDto>()});
            
            var userId = _applicationState.UserId;
            var credentials = await _storedAuthCredentials.Get();
            var uri = new Uri(RestEndpoints.PostFetch(userId), UriKind.Relative);
            var resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);
            // The list is wrapped in a FetchDataDto and serialised into a JSON body with the same
            // serialiser that reads the reply.
            var fetchDataDto = new FetchDataDto { Fetches = fetches };
            var postBody = JsonBody.From(fetchDataDto, _serialiser);
            var result = await _alviVelHttpClient.Post(resource, postBody);

            if (result.Succeeded)
            {
                var stringContent = result.ContentAsString();
                // The reply lists the processed fetches as a ProcessedFetchDataDto.
                var responseObject = _serialiser.Deserialise<ProcessedFetchDataDto>(stringContent);
                return Result.Success(responseObject);
            }
            
            return Result<ProcessedFetchDataDto>.Failure(result.Error.Value);
        }
    }
}
