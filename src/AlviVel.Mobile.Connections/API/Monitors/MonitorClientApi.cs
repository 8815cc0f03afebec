/*
 * Client for pairing a monitor with a dog: fetch, attach, transfer, detach and replace, each
 * against a pair endpoint scoped to the current user from application state. Every method first
 * checks that auth credentials are stored. If none are, it returns a UserNotAuthorised failure
 * without sending a request. Otherwise it sends through the base Perform helpers and decodes the
 * body with ExtractResponse.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;
using AlviVel.Mobile.State;
using AlviVel.Sdk.ClientApi;
using AlviVel.Legacy.Api.DataTransfer;
using AlviVel.Common.Monitors;
using AlviVel.Common.Monitors.Pairing;

namespace AlviVel.Mobile.Connections.API.Monitors;

public class MonitorClientApi : AlviVelApiBase, IMonitorClientApi
{
    private IApplicationState _applicationState;

    public MonitorClientApi(IAlviVelHttpClient httpClient,
        IStored<ITokenAuthCredentials> storedAuthCredentials,
        ISerialisation serialiser,
        IApplicationState applicationState,
        ILogger logger) : base(httpClient, storedAuthCredentials,
        serialiser, logger)
    {
        _applicationState = applicationState;
    }

    /// <summary>
    /// The payload is a Maybe, so the Result can succeed with no monitor present.
    /// </summary>
    public async Task<Result<Maybe<DogMonitor>>> GetMonitor(Guid dogId)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<Maybe<DogMonitor>>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var httpResult = await PerformGet(RestEndpoints.Pair.GetMonitor(_applicationState.UserId, dogId));

        return ExtractResponse<Maybe<DogMonitor>>(httpResult);
    }

    public async Task<Result<PairResponse>> Attach(Guid dogId, PairRequest pairRequest)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<PairResponse>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        // The dog id is wrapped as Id<Dog> and sent in the body with the pair request, even though
        // it also appears in the endpoint path; Replace builds the same body.
        var request = new DogPairRequest(new Id<Dog>(dogId), pairRequest);

        var httpResult = await PerformPost(RestEndpoints.Pair.AttachMonitor(_applicationState.UserId, dogId),
            request);

        return ExtractResponse<PairResponse>(httpResult);
    }

    public async Task<Result<PairResponse>> Transfer(Guid fromDogId, Guid toDogId)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<PairResponse>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        // Transfer carries both dog ids in the path, so an empty anonymous object is sent as the
        // PUT body.
        var httpResult = await PerformPut(RestEndpoints.Pair.TransferMonitor(_applicationState.UserId, fromDogId, toDogId), new { });

        return ExtractResponse<PairResponse>(httpResult);
    }

    public async Task<Result> Detach(Guid dogId)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        // PerformDelete's Result is returned as is, with no ExtractResponse step.
        return await PerformDelete(RestEndpoints.Pair.DetachMonitor(_applicationState.UserId, dogId));
    }

    public async Task<Result<PairResponse>> Replace(Guid dogId, PairRequest pairRequest)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<PairResponse>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var request = new DogPairRequest(new Id<Dog>(dogId), pairRequest);

        var httpResult = await PerformPut(RestEndpoints.Pair.ReplaceMonitor(_applicationState.UserId, dogId), request);

        return ExtractResponse<PairResponse>(httpResult);
    }
}
