/*
 * Declares the async client contract for dog insurance: status, quotes, a pre-quote declaration
 * audit, policy purchase and deletion, and forwarding user or dog details to the insurer. Status,
 * quote and audit calls take only the dog id, while purchase, deletion and forwarding take the
 * user id first.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Common.Shared.Monad;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Insurance
{
    public interface IInsuranceClientApi
    {
        Task<Result<DogInsuranceStatus>> GetInsuranceStatus(Guid dogId);
        Task<Result<DogQuoteResponse>> RequestQuotePackage(Guid dogId);
        Task<Result<bool>> AuditPreQuoteDeclarationAgreedTo(Guid dogId, PreQuoteDeclaration declarationAgreedAt);
        Task<Result<DogQuoteResponse>> RequestQuote(Guid dogId, QuoteRequest quoteRequest);
        Task<Result<DogPolicySaleResponse>> Purchase(Guid userId, Guid dogId, PolicyPurchaseRequest purchaseRequest);
        Task<Result<bool>> DeleteEndedPolicy(Guid userId, Guid dogId, string policyNumber);
        Task<Result<bool>> ForwardUserDetailsToInsurer(Guid userId);
        Task<Result<bool>> ForwardDogDetailsToInsurer(Guid userId, Guid dogId);
    }
}
