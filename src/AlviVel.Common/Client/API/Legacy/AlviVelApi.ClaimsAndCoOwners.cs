using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Legacy;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using Refit;

namespace AlviVel.Common.Client.API.Legacy
{
    /// <summary>
    /// A wrapper for the base AlviVel API
    /// </summary>
    public partial class AlviVelApi : IAlviVelApi
    {
        public async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaims(Guid contractId, bool hardMatchOnly)
        {
            // The base call is wrapped in a lambda so the shared request handler decides when to
            // invoke it and turns its result into a AlviVelApiResponse.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetClaims(contractId, hardMatchOnly));
        }

        /// <summary>
        /// Claims across all contracts, narrowed by owner, pet, or both.
        /// </summary>
        public async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaimsByUserOrDog(Guid? userId, Guid? dogId)
        {
            // Both filters are nullable and passed through as given; the first argument is fixed
            // to false and the last to null, so this overload never exposes them to callers.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetFilteredClaims(false, userId, dogId, null));
        }

        public async Task<AlviVelApiResponse<List<string>>> GetCoOwners(Guid userId, Guid dogId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetCoOwners(userId, dogId));
        }

        public async Task<AlviVelApiResponse<Contract>> GetContract(Guid contractId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContract(contractId));
        }

        public async Task<AlviVelApiResponse<ContractClaim>> GetContractClaim(Guid contractId, Guid claimId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContractClaim(contractId, claimId));
        }
    }
}
