/*
 * Client for the insurance service: status and quote lookups, recording that a pre-quote
 * declaration was agreed to, buying a policy, deleting an ended policy and forwarding user or dog
 * details to the insurer. Every method hands an endpoint-building lambda to the base class Get,
 * Post or Delete helper, together with the expected response type and, for posts, the request
 * object. Status and quote calls take the user id from application state and add the current
 * culture name, and only the status call adds the app version. Purchase, delete and forwarding
 * calls use the user id the caller passes. A successful policy sale also invalidates the
 * membership data.
 */
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.InsuranceService.DataTransfer.Endpoints;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.State;
using Polly;
using AlviVel.Sdk.ClientApi;
using System;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.Connections.API.Insurance
{
    public class InsuranceClientApi : AlviVelApiBase, IInsuranceClientApi
    {
        private readonly ICultureAccessor _cultureAccessor;
        private readonly IVersionTracking _versionTracking;
        private readonly IApplicationState _applicationState;
        private readonly IMembershipSdkPart _membershipSdkPart;

        public InsuranceClientApi(
            ILogger logger,
            ISerialisation serialiser,
            IAlviVelHttpClient httpClient,
            ICultureAccessor cultureAccessor,
            IVersionTracking versionTracking,
            IApplicationState applicationState,
            IMembershipSdkPart membershipSdkPart,
            IStored<ITokenAuthCredentials> storedAuthCredentials
        ) : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
            _cultureAccessor = cultureAccessor;
            _versionTracking = versionTracking;
            _applicationState = applicationState;
            _membershipSdkPart = membershipSdkPart;
        }

        public async Task<Result<DogInsuranceStatus>> GetInsuranceStatus(Guid dogId)
        {
            // The endpoint is passed as a lambda rather than a built string, so the version and
            // culture are read only when the base helper invokes it.
            return await Get<DogInsuranceStatus>(()=>
                InsuranceServiceEndpoints.GetStatus(
                    _applicationState.UserId,
                    dogId,
                    _versionTracking.GetCurrentVersion(),
                    _cultureAccessor.GetCurrentCulture().Name
                )
            );
        }

        public async Task<Result<DogQuoteResponse>> RequestQuotePackage(Guid dogId)
        {
            return await Get<DogQuoteResponse>(()=>
                InsuranceServiceEndpoints.RequestInstantQuote(
                    _applicationState.UserId,
                    dogId,
                    _cultureAccessor.GetCurrentCulture().Name
                )
            );
        }
        
        /// <summary>
        /// Posts the declaration object as the body and expects a bool back; the path holds only
        /// the user and dog ids, with no culture.
        /// </summary>
        public async Task<Result<bool>> AuditPreQuoteDeclarationAgreedTo(Guid dogId, PreQuoteDeclaration declarationAgreedAt)
        {
            return await Post<bool>(()=>
                InsuranceServiceEndpoints.AuditPreQuoteDeclarationAgreedTo(
                    _applicationState.UserId,
                    dogId
                ),
                declarationAgreedAt
            );
        }

        public async Task<Result<DogQuoteResponse>> RequestQuote(Guid dogId, QuoteRequest quoteRequest)
        {
            return await Post<DogQuoteResponse>(()=>
                InsuranceServiceEndpoints.RequestQuoteByDateAndType(
                    _applicationState.UserId,
                    dogId, 
                    _cultureAccessor.GetCurrentCulture().Name
                ),
                quoteRequest
            );
        }
        
        public async Task<Result<DogPolicySaleResponse>> Purchase(Guid userId, Guid dogId, PolicyPurchaseRequest request)
        {
            // The user id here comes from the caller, not from application state as it does in the
            // quote calls.
            var response = await Post<DogPolicySaleResponse>(()=>
                InsuranceServiceEndpoints.PurchasePolicy(
                    userId,
                    dogId
                ),
                request
            );
            
            // All three checks are needed: a failed call, an empty result or any sale response
            // that is not a SuccessfulPolicySale is returned unchanged and leaves membership as it
            // is. Invalidate is awaited before the response is returned.
            if (response.Succeeded && response.Data.HasValue && response.Data.Value.PolicySaleResponse is SuccessfulPolicySale)
            {
                // Lets invalidate membership so it refreshes after a successful sale
                await _membershipSdkPart.Invalidate();
            }
            
            return response;
        }

        public async Task<Result<bool>> DeleteEndedPolicy(Guid userId, Guid dogId, string policyNumber)
        {
            return await Delete<bool>(()=>
                InsuranceServiceEndpoints.DeleteEndedPolicy(
                    userId,
                    dogId,
                    policyNumber
                )
            );
        }

        public async Task<Result<bool>> ForwardUserDetailsToInsurer(Guid userId)
        {
            // Forwarding uses Get and expects a bool result; no culture or version goes into the
            // path.
            return await Get<bool>(()=>
                InsuranceServiceEndpoints.ForwardUserDetailsToInsurer(userId)
            );
        }

        public async Task<Result<bool>> ForwardDogDetailsToInsurer(Guid userId, Guid dogId)
        {
            return await Get<bool>(()=>
                InsuranceServiceEndpoints.ForwardDogDetailsToInsurer(userId, dogId)
            );
        }
    }
}
