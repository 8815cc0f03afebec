/*
 * Contract for looking up a dog's policy and its state. Lookups return Maybe to allow for there
 * being no policy or no token.
 */
using System;
using System.Threading.Tasks;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;

namespace AlviVel.InsuranceService.DataTransfer.Interfaces
{
    public interface IPolicyRetrievalService
    {
        /// <summary>
        /// The caller supplies the partner info, because every Policy status needs one.
        /// </summary>
        Task<Maybe<Policy>> GetByPolicyNumber(
            Guid userId,
            Guid dogId,
            string policyNumber,
            PartnerInfo partnerInfo);

        Task<bool> IsPolicyActive(
            Guid dogId,
            string policyNumber);

        Task<bool> IsPolicyHolder(
            Guid userId,
            Guid dogId,
            string policyNumber);

        Task KeepPolicyInSync(
            Guid dogId,
            string policyNumber);

        Task<Maybe<string>> GetSessionToken(Guid dogId);
    }
}
