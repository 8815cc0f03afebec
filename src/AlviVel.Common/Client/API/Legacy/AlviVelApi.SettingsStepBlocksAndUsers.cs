/*
 * Forwards settings, step-block, claim and user lookups to _baseApi, each through a lambda handed
 * to _requestHandler.CallBaseApi, then awaits the wrapped result. The methods hold no state of
 * their own beyond those injected fields, and need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        /// <summary>
        /// Part of a partial class; _requestHandler, _baseApi and _timeNow come from another part.
        /// Every call goes through _requestHandler.CallBaseApi, so failures come back wrapped in
        /// AlviVelApiResponse.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Dictionary<string, string>>> GetSettings()
        {
            // A lambda is passed instead of a result, so the base call starts only when
            // CallBaseApi invokes it.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetSettings());
        }

        public virtual async Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocks(Guid userId, Guid dogId,
            UtcTime startTime, UtcTime endTime)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetStepBlocks(userId, dogId, startTime, endTime));
        }

        public virtual async Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocksByTimestamp(Guid userId,
            Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            return await _requestHandler.CallBaseApi(() =>
                _baseApi.GetStepBlocksByTimestamp(userId, dogId, startTime, endTime));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetUnclaimedClaims(Date date)
        {
            // Only the date comes from the caller; the first filter is fixed to true and the two
            // middle ones to null.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetFilteredClaims(true, null, null, date));
        }

        public virtual async Task<AlviVelApiResponse<User>> GetUser(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetUser(Id));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<User>>> GetUsers(string emailQuery)
        {
            // The query string goes through unchanged, so empty or null handling rests with
            // _baseApi.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetUsers(emailQuery));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(
            int daysSinceLastSync)
        {
            // The clock is read when the lambda runs, and that time is passed alongside the day
            // count.
            return await _requestHandler.CallBaseApi(() =>
                _baseApi.GetUsersLastSyncNDaysBefore(daysSinceLastSync, _timeNow.UtcNow));
        }
    }
}
