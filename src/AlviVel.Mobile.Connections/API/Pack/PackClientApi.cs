/*
 * Client for the pack area's statistics: newest dogs, most popular names and breeds, and
 * leaderboards. Each call returns a UserNotAuthorised failure when no auth credentials are stored.
 * Otherwise it performs a GET through the base helper and decodes the body with ExtractResponse
 * into the matching DTO. The user id comes from application state, and the leaderboard request
 * also carries the current culture and local time zone.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.PackArea.DataTransfer;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Sdk.ClientApi;

namespace AlviVel.Mobile.Connections.API.Pack;

public class PackClientApi : AlviVelApiBase, IPackClientApi
{
    /// <summary>
    /// Application state supplies the user id for every endpoint except GetNewestDogs; the time
    /// zone provider and culture accessor are used only by GetLeaderboards.
    /// </summary>
    private readonly IApplicationState _applicationState;
    private readonly ITimeZoneProvider _timeZoneProvider;
    private readonly ICultureAccessor _cultureAccessor;

    public PackClientApi(
        IApplicationState applicationState,
        IAlviVelHttpClient httpClient,
        IStored<ITokenAuthCredentials> storedAuthCredentials,
        ISerialisation serialiser,
        ITimeZoneProvider timeZoneProvider,
        ICultureAccessor cultureAccessor,
        ILogger logger) : base(httpClient, storedAuthCredentials,
        serialiser, logger)
    {
        _applicationState = applicationState;
        _timeZoneProvider = timeZoneProvider;
        _cultureAccessor = cultureAccessor;
    }

    public async Task<Result<NewestDogResponseDto>> GetNewestDogs()
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<NewestDogResponseDto>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        // Unlike the other endpoints, the newest-dogs endpoint takes no user id, though the
        // stored-credentials check still applies.
        var result = await PerformGet(RestEndpoints.GetNewestDogs());

        return ExtractResponse<NewestDogResponseDto>(result);
    }

    public async Task<Result<MostPopularDogNameResponseDto>> GetPopularNames()
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<MostPopularDogNameResponseDto>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var result = await PerformGet(RestEndpoints.GetMostPopularDogNames(_applicationState.UserId));

        return ExtractResponse<MostPopularDogNameResponseDto>(result);
    }

    public async Task<Result<MostPopularDogBreedsResponseDto>> GetPopularBreeds()
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<MostPopularDogBreedsResponseDto>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var result = await PerformGet(RestEndpoints.GetMostPopularDogBreeds(_applicationState.UserId));

        return ExtractResponse<MostPopularDogBreedsResponseDto>(result);
    }

    /// <summary>
    /// Unlike its siblings, this method is virtual so subclasses can replace it. The culture name
    /// and time zone identifier are read at call time, so a change of device culture or zone
    /// between calls shows up in the next request.
    /// </summary>
    public virtual async Task<Result<LeaderboardResponseDto>> GetLeaderboards(PackFilterRange packFilterRange)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<LeaderboardResponseDto>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var result = await PerformGet(
            RestEndpoints.GetLeaderboards(
                _applicationState.UserId,
                _cultureAccessor.GetCurrentCulture().Name,
                _timeZoneProvider.LocalTimeZoneIdentifier,
                packFilterRange));

        return ExtractResponse<LeaderboardResponseDto>(result);
    }
}
