/*
 * Client for the location service's live tracking, monitor cadence and walk history endpoints,
 * built on the shared AlviVelApiBase Put, Get and Delete helpers. Each method hands its helper a
 * lambda that builds the endpoint from the current user's id in application state, the dog id and
 * any date or time argument. Each returns either a plain Result or a Result holding the typed DTO.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Location;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using AlviVel.Location.AppService.DataTransfer.Endpoints;
using AlviVel.Mobile.State;
using AlviVel.Sdk.ClientApi;

namespace AlviVel.Mobile.Connections.API.Location;

public class LocationClientApi : AlviVelApiBase, ILocationClientApi
{
    private readonly IApplicationState _applicationState;

    public LocationClientApi(IAlviVelHttpClient httpClient,
        IStored<ITokenAuthCredentials> storedAuthCredentials,
        ISerialisation serialiser,
        ILogger logger,
        IApplicationState applicationState) : base(httpClient, storedAuthCredentials, serialiser, logger)
    {
        _applicationState = applicationState;
    }

    /// <summary>
    /// The endpoint is passed as a delegate, so _applicationState.UserId is read only when the base
    /// helper invokes it, not when this method is called.
    /// </summary>
    public async Task<Result> KeepMonitorAlive(Guid dogId) =>
        await Put(() =>
            LocationServiceEndpoints.KeepAlive(_applicationState.UserId, dogId, 2));

    /// <summary>
    /// Like KeepMonitorAlive, the walk variant passes an extra trailing argument of 2 to its
    /// endpoint builder, while the find variant passes none.
    /// </summary>
    public async Task<Result> StartLiveTrackingForWalk(Guid dogId) =>
        await Put(() =>
            LocationServiceEndpoints.StartLiveTrackingForWalk(_applicationState.UserId, dogId, 2));

    public async Task<Result> StartLiveTrackingForFind(Guid dogId) =>
        await Put(() =>
            LocationServiceEndpoints.StartLiveTrackingForFind(_applicationState.UserId, dogId));

    public async Task<Result> StopLiveTracking(Guid dogId) =>
        await Put(() =>
            LocationServiceEndpoints.StopLiveTracking(_applicationState.UserId, dogId));

    public async Task<Result> UpdatePermanentCadence(Guid dogId, PhoneHomeCadence newCadence) =>
        await Put(() =>
            LocationServiceEndpoints.UpdatePermanentCadence(_applicationState.UserId, dogId, newCadence));

    /// <summary>
    /// The bool comes back through the generic Get as the Result's value.
    /// </summary>
    public async Task<Result<bool>> MonitorRequiresCharging(Guid dogId) =>
        await Get<bool>(() =>
            LocationServiceEndpoints.MonitorRequiresCharging(_applicationState.UserId, dogId));

    public async Task<Result<WalkHistoryDto>> GetWalkHistoryState(Guid dogId) =>
        await Get<WalkHistoryDto>(() =>
            LocationServiceEndpoints.GetInitialWalkHistoryState(_applicationState.UserId, dogId));

    public async Task<Result<List<MonthOfWalks>>> GetMonthsOlderThan(Guid dogId, Date date) =>
        await Get<List<MonthOfWalks>>(() =>
            LocationServiceEndpoints.GetMonthOfWalksOlderThan(_applicationState.UserId, dogId, date));

    public async Task<Result<List<WalkListItem>>> GetWalksForMonth(Guid dogId, Date date) =>
        await Get<List<WalkListItem>>(() =>
            LocationServiceEndpoints.GetWalksForMonth(_applicationState.UserId, dogId, date));

    /// <summary>
    /// A walk is addressed by its dog id and start time, the same UtcTime pair that DeleteWalk
    /// uses.
    /// </summary>
    public async Task<Result<WalkPageDto>> GetWalk(Guid dogId, UtcTime startedAt) =>
        await Get<WalkPageDto>(() =>
            LocationServiceEndpoints.GetWalk(_applicationState.UserId, dogId, startedAt));

    public async Task<Result> DeleteWalk(Guid dogId, UtcTime startedAt) =>
        await Delete(() =>
            LocationServiceEndpoints.DeleteWalk(_applicationState.UserId, dogId, startedAt));
}
