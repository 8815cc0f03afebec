/*
 * Exposes the legacy client operations that create users, dogs, breeds, monitors, claims and claim
 * events, attach a monitor to a dog, connect a claim, and read contract KPI and user consistency
 * data. Each method forwards its arguments unchanged to the matching _baseApi call and routes it
 * through _requestHandler.CallBaseApi, so the two shared fields must be set before any member
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        public virtual async Task<AlviVelApiResponse<Dog>> AttachMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            // Each call is passed as a lambda so the request handler decides when, and how often,
            // the base API request runs, and wraps its outcome in a AlviVelApiResponse.
            return await _requestHandler.CallBaseApi(() => _baseApi.AttachMonitor(userId, dogId, monitorId));
        }

        /// <summary>
        /// All four parameters are Guids in the same order as the base call, so swapped arguments
        /// still compile; keep the order aligned when editing.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<ContractClaim>> ConnectClaim(Guid contractId, Guid claimId, Guid userId, Guid dogId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.ConnectClaim(contractId, claimId, userId, dogId));
        }

        public virtual async Task<AlviVelApiResponse<ContractClaim>> CreateClaim(Guid contractId, ContractClaim contractClaim)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateClaim(contractId, contractClaim));
        }

        public virtual async Task<AlviVelApiResponse<ClaimTraceEvent>> CreateClaimEvent(ClaimTraceEvent claimEvent)
        {
            // The contract and claim ids are read from claimEvent.Claim.Contract.Id and
            // claimEvent.Claim.Id inside the lambda, so a null event, Claim or Contract throws
            // NullReferenceException only when the handler invokes the lambda, not at this call.
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateClaimEvent(claimEvent.Claim.Contract.Id, claimEvent.Claim.Id, claimEvent));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> CreateDog(Guid UserId, Dog dog)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateDog(UserId, dog));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> CreateDogBreed(DogBreed dogBreed)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateDogBreed(dogBreed));
        }

        public virtual async Task<AlviVelApiResponse<Monitor>> CreateMonitor(Monitor monitor)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateMonitor(monitor));
        }

        public virtual async Task<AlviVelApiResponse<User>> CreateUser(User user)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateUser(user));
        }

        public virtual async Task<AlviVelApiResponse<List<ContractWeeklyStats>>> GetContractKPIs(Guid contractId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContractKPIs(contractId));
        }

        /// <summary>
        /// startPos and numContracts go to the base call exactly as received, nulls included; this
        /// method adds no defaults or range checks.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractKPIUser>>> GetContractKPIDetails(Guid contractId, int? startPos = null, int? numContracts = null)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContractKPIDetails(contractId, startPos, numContracts));
        }

        public virtual async Task<AlviVelApiResponse<Dictionary<string, string>>> GetConsistencyUser(Guid userId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetConsistencyUser(userId));
        }
    }
}
