/*
 * Part of the legacy API client that fetches activity data, dog and monitor lists, trace events
 * and contract claims. Each method passes its arguments unchanged to the matching _baseApi call
 * and hands that call to _requestHandler.CallBaseApi, which returns the result wrapped in an
 * AlviVelApiResponse. The base call is passed as a delegate rather than awaited here, so the
 * handler runs it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API.Legacy;

public partial class AlviVelApi : IAlviVelApi
{
    /// <summary>
    /// Returns per-day entries for the one month given, whereas GetActivityMonths below takes no
    /// date and returns month entries.
    /// </summary>
    public async Task<AlviVelApiResponse<IEnumerable<ActivityDay>>> GetActivityMonth(Guid userId, Guid dogId, Date month)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityMonth(userId, dogId, month));
    }

    public async Task<AlviVelApiResponse<IEnumerable<ActivityMonth>>> GetActivityMonths(Guid userId, Guid dogId)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityMonths(userId, dogId));
    }

    public async Task<AlviVelApiResponse<IEnumerable<DogBreed>>> GetAllDogBreeds()
    {
        // The method group is passed directly because GetAllDogBreeds takes no arguments; the others
        // need a lambda to capture their parameters.
        return await _requestHandler.CallBaseApi(_baseApi.GetAllDogBreeds);
    }

    public async Task<AlviVelApiResponse<IEnumerable<Dog>>> GetAllDogs(Guid UserId)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetAllDogs(UserId));
    }

    public async Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetAllEvents(Guid userId)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetAllEvents(userId));
    }

    public async Task<AlviVelApiResponse<IEnumerable<Monitor>>> GetAllMonitors(Guid userId)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetAllMonitors(userId));
    }

    /// <summary>
    /// The start and end times are forwarded exactly as given, so the window the caller passes is
    /// the one the base API receives.
    /// </summary>
    public async Task<AlviVelApiResponse<List<ActivityBlock>>> GetAverageActivityBlocks(
        Guid userId,
        Guid dogId,
        UtcTime startTime,
        UtcTime endTime)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetAverageActivityBlocks(
            userId,
            dogId,
            startTime,
            endTime));
    }

    /// <summary>
    /// Unlike the other calls here, this one is filtered by event type and date rather than by a
    /// user.
    /// </summary>
    public async Task<AlviVelApiResponse<IEnumerable<ClaimTraceEvent>>> GetClaimEvents(ClaimTraceEvent.ClaimTraceEventType type, Date date)
    {
        return await _requestHandler.CallBaseApi(() => _baseApi.GetClaimEvents(type, date));
    }

    public async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetAllContractClaims(Guid contractId, bool hardMatchOnly)
    {
        // The public name differs from the base call: it forwards to GetClaims, passing
        // hardMatchOnly through unchanged.
        return await _requestHandler.CallBaseApi(() => _baseApi.GetClaims(contractId, hardMatchOnly));
    }
}
