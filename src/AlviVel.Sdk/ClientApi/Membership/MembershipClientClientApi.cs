/*
 * Fetches dog membership data from the REST service and refuses to call it when no auth
 * credentials are stored. The single-dog lookup maps its response to a Maybe. The per-user list
 * leaves response handling to the base class's ExtractResponse.
 */
using System.Net;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Life;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;

namespace AlviVel.Sdk.ClientApi.Membership
{
    public class MembershipClientClientApi : AlviVelApiBase, IMembershipClientApi
    {
        public MembershipClientClientApi(IAlviVelHttpClient httpClient, IStored<ITokenAuthCredentials> storedAuthCredentials,
            ISerialisation serialiser, ILogger logger) : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
        }

        public async Task<Result<Maybe<DogMembership>>> GetMembershipInfoForDog(Guid dogId)
        {
            // Returns UserNotAuthorised before any request is sent.
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Maybe<DogMembership>>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);
            var httpResult = await PerformGet(RestHandlerEndpoints.GetMembershipInfoForDog(dogId));

            // A successful response is deserialised and turned into a Maybe. A 404 means the dog
            // has no membership, so it becomes a successful Nothing rather than an error. Any
            // other failed status returns the HTTP error.
            return httpResult.Succeeded
                ? Result.Success(_serialiser.Deserialise<DogMembership>(httpResult.ContentAsString()).ToMaybe())
                : httpResult.StatusCode == HttpStatusCode.NotFound
                    ? Result.Success(Maybe<DogMembership>.Nothing)
                    : Result<Maybe<DogMembership>>.Failure(httpResult.Error.Value);
        }

        public async Task<Result<List<DogMembership>>> GetMembershipInfoForDogsOfUser(Guid userId)
        {
            // Applies the same credential check as the single-dog lookup, again before any
            // request.
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<List<DogMembership>>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);
            var httpResult = await PerformGet(RestHandlerEndpoints.GetMembershipInfoForDogsOfUser(userId));
            return ExtractResponse<List<DogMembership>>(httpResult);
        }
    }
}
