/*
 * Talks to the subscription-plan endpoints for in-app purchases: changing which dogs a plan
 * covers, listing products, looking a plan up by order id, recording a purchase, and checking or
 * restoring a store purchase token. The plan and purchase calls fetch stored credentials and turn
 * a relative Uri into an authorised Resource themselves, while the two reads use PerformGet. Each
 * call deserialises the body with the shared serialiser on success, and otherwise passes the HTTP
 * error on as a failed Result. PurchaseIsInvalid and RestoreFromPurchaseToken share
 * PostVerificationRequest, which sends a purchase-verification body and maps a 400 reply to an
 * empty success; each then reduces that result to a simple value for its caller.
 */
using AlviVel.Common.Client.Auth;
using Newtonsoft.Json;
using AlviVel.Common.Client.Results;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Mobile.State;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support.Life;
using AlviVel.Sdk.ClientApi;

namespace AlviVel.Mobile.Connections.API.InAppPurchase
{
    public class SubscriptionPlanApi : AlviVelApiBase, ISubscriptionPlanApi
    {
        /// <summary>
        /// Supplies the user id sent as PayerIdentifier in both purchase-verification bodies built
        /// below.
        /// </summary>
        private readonly IApplicationState _applicationState;

        public SubscriptionPlanApi(
            IAlviVelHttpClient httpClient,
            IStored<ITokenAuthCredentials> storedAuthCredentials,
            ISerialisation serialiser,
            IApplicationState applicationState,
            ILogger logger)
            : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
            _applicationState = applicationState;
        }

        public async Task<Result<SubscriptionPlanDto>> ReplaceDogOnSubscriptionPlan(Guid subscriptionPlanId, Guid dogToAdd, Guid dogToRemove)
        {
            // Checked before the credentials are fetched; when it fails nothing is sent and the
            // caller gets UserNotAuthorised.
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<SubscriptionPlanDto>.Failure(ApiErrors.UserNotAuthorised);
            
            Result<ITokenAuthCredentials> credentials = await _storedAuthCredentials.Get();
            Uri uri = new Uri(RestHandlerEndpoints.SubscriptionPlanReplaceDog(subscriptionPlanId, dogToAdd, dogToRemove), UriKind.Relative);
            // Pairs the relative path with the stored credentials for this request; the same three
            // steps of fetching credentials, building the Uri and creating the Resource repeat in
            // each write method below.
            Resource resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);
            
            // One Put swaps both dogs; the body is empty because the plan id and both dog ids are
            // in the path.
            HttpResult result = await _httpClient.Put(resource, JsonBody.Empty);
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();
                
                SubscriptionPlanDto subscriptionPlanDto = _serialiser.Deserialise<SubscriptionPlanDto>(stringContent);
                
                return Result.Success(subscriptionPlanDto);
            }
            
            // On any unsuccessful status the HTTP client's error is passed through unchanged, so
            // callers see the server or transport error rather than a parse failure.
            return Result<SubscriptionPlanDto>.Failure(result.Error.Value);
        }

        public async Task<Result<SubscriptionPlanDto>> AddDogToSubscriptionPlan(Guid subscriptionPlanId, Guid dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<SubscriptionPlanDto>.Failure(ApiErrors.UserNotAuthorised);
            
            Result<ITokenAuthCredentials> credentials = await _storedAuthCredentials.Get();
            Uri uri = new Uri(RestHandlerEndpoints.SubscriptionPlanAddDog(subscriptionPlanId, dogId), UriKind.Relative);
            Resource resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);
            
            HttpResult result = await _httpClient.Post(resource, JsonBody.Empty);
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();
                
                SubscriptionPlanDto subscriptionPlanDto = _serialiser.Deserialise<SubscriptionPlanDto>(stringContent);
                
                return Result.Success(subscriptionPlanDto);
            }
            
            return Result<SubscriptionPlanDto>.Failure(result.Error.Value);
        }

        public async Task<Result<SubscriptionPlanDto>> RemoveDogFromSubscriptionPlan(Guid dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<SubscriptionPlanDto>.Failure(ApiErrors.UserNotAuthorised);
            
            Result<ITokenAuthCredentials> credentials = await _storedAuthCredentials.Get();
            // Only the dog id is sent; unlike add and replace, no plan id is part of this path.
            Uri uri = new Uri(RestHandlerEndpoints.SubscriptionPlanRemoveDog(dogId), UriKind.Relative);
            Resource resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);
            
            HttpResult result = await _httpClient.Delete(resource);
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();
                
                SubscriptionPlanDto subscriptionPlanDto = _serialiser.Deserialise<SubscriptionPlanDto>(stringContent);
                
                return Result.Success(subscriptionPlanDto);
            }
            
            return Result<SubscriptionPlanDto>.Failure(result.Error.Value);
        }

        public async Task<Result<List<SubscriptionPlanProduct>>> GetProducts()
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<List<SubscriptionPlanProduct>>.Failure(ApiErrors.UserNotAuthorised);
            
            // The reads use PerformGet from the base class instead of building the Resource here.
            HttpResult result = await PerformGet(RestHandlerEndpoints.SubscriptionPlanProducts);
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();
                
                List<SubscriptionPlanProduct> subscriptionPlanProducts = _serialiser.Deserialise<List<SubscriptionPlanProduct>>(stringContent);
                
                return Result.Success(subscriptionPlanProducts);
            }
            
            return Result<List<SubscriptionPlanProduct>>.Failure(result.Error.Value);
        }

        public async Task<Result<SubscriptionPlanDto>> GetSubscriptionPlanForOrderId(string orderId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<SubscriptionPlanDto>.Failure(ApiErrors.UserNotAuthorised);
            
            // The order id is passed to the endpoint as its transaction id.
            HttpResult result = await PerformGet(RestHandlerEndpoints.SubscriptionPlanGetByTransactionId(orderId));
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();
                
                SubscriptionPlanDto subscriptionPlanProducts = _serialiser.Deserialise<SubscriptionPlanDto>(stringContent);
                
                return Result.Success(subscriptionPlanProducts);
            }
            
            return Result<SubscriptionPlanDto>.Failure(result.Error.Value);
        }

        /// <summary>
        /// True only when the verification call succeeds and yields Nothing, which
        /// PostVerificationRequest returns for a 400 reply. Missing credentials or any other failed
        /// status give a failed Result and so false. For example, no stored credentials lead to
        /// Failure(UserNotAuthorised), so Succeeded is false and the method returns false, which
        /// means a purchase that could not be checked is not reported invalid.
        /// </summary>
        public async Task<Boolean> PurchaseIsInvalid(String purchaseToken, String productId, ApplicationPlatform platform)
        {
            Result<Maybe<VerificationResponseDto>> result = await PostVerificationRequest(RestHandlerEndpoints.SubscriptionPlanCheckAppPurchaseValidity, purchaseToken, productId, platform);
            return result.Succeeded && result.Data.Value.IsNothing();
        }

        /// <summary>
        /// Returns the server's verification data on success, and Nothing both for a 400 reply and
        /// for any failed call, so a caller cannot tell an invalid token from a failed request
        /// here.
        /// </summary>
        public async Task<Maybe<VerificationResponseDto>> RestoreFromPurchaseToken(String purchaseToken, String productId, ApplicationPlatform platform)
        {
            Result<Maybe<VerificationResponseDto>> result = await PostVerificationRequest(RestHandlerEndpoints.SubscriptionPlanRestoreActivePurchase, purchaseToken, productId, platform);
            return result.Succeeded ? result.Data.Value : Maybe<VerificationResponseDto>.Nothing;
        }

        private async Task<Result<Maybe<VerificationResponseDto>>> PostVerificationRequest(
            String verificationRequestEndpoint,
            String purchaseToken,
            String productId,
            ApplicationPlatform platform)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Maybe<VerificationResponseDto>>.Failure(ApiErrors.UserNotAuthorised);

            Result<ITokenAuthCredentials> credentials = await _storedAuthCredentials.Get();

            Uri uri = new Uri(verificationRequestEndpoint, UriKind.Relative);
            Resource resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);

            // The verification body carries an empty dog list, an empty transaction id and the
            // product id in both ProductId and OldProductId, unlike MakePurchase, which fills
            // those fields from its arguments.
            PurchaseVerificationDto verificationDto =
                new PurchaseVerificationDto
                {
                    DogIds = new List<Guid>(),
                    Platform = platform,
                    PurchaseToken = purchaseToken,
                    ProductId = productId,
                    OldProductId = productId,
                    TransactionId = String.Empty,
                    PayerIdentifier = _applicationState.UserId
                };
            JsonBody verificationBody = JsonBody.From(verificationDto, _serialiser);

            HttpResult result = await _httpClient.Post(resource, verificationBody);
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();
                
                VerificationResponseDto verificationResponseDto = _serialiser.Deserialise<VerificationResponseDto>(stringContent);
                // ToMaybe wraps the parsed response so that the success case uses the same Maybe
                // type as the 400 case below.
                return Result.Success(verificationResponseDto.ToMaybe());
            }

            if (result.StatusCode == HttpStatusCode.BadRequest) // Bad request indicates purchase has expired or the token is invalid
            {
                return Result.Success(Maybe<VerificationResponseDto>.Nothing);
            }
            
            // Every other unsuccessful status stays a failure, which PurchaseIsInvalid turns into
            // false and RestoreFromPurchaseToken into Nothing.
            return Result<Maybe<VerificationResponseDto>>.Failure(result.Error.Value);
        }

        /// <summary>
        /// Records a purchase for the given dogs. Every field of the verification body comes from
        /// the arguments except PayerIdentifier, which is the current user id. Unlike
        /// PostVerificationRequest, a 400 reply here is an ordinary failure.
        /// </summary>
        public async Task<Result<VerificationResponseDto>> MakePurchase(List<Guid> dogIds, String purchaseToken, String productId, String oldProductId, String transactionId, ApplicationPlatform platform)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<VerificationResponseDto>.Failure(ApiErrors.UserNotAuthorised);

            Result<ITokenAuthCredentials> credentials = await _storedAuthCredentials.Get();

            Uri uri = new Uri(RestHandlerEndpoints.SubscriptionPlanMakePurchase, UriKind.Relative);
            Resource resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);

            PurchaseVerificationDto verificationDto =
                new PurchaseVerificationDto
                {
                    DogIds = dogIds,
                    Platform = platform,
                    PurchaseToken = purchaseToken,
                    ProductId = productId,
                    OldProductId = oldProductId,
                    TransactionId = transactionId,
                    PayerIdentifier = _applicationState.UserId
                };
            JsonBody verificationBody = JsonBody.From(verificationDto, _serialiser);

            HttpResult result = await _httpClient.Post(resource, verificationBody);
            if (result.Succeeded)
            {
                string stringContent = result.ContentAsString();

                VerificationResponseDto verificationResponseDto = _serialiser.Deserialise<VerificationResponseDto>(stringContent);
                // The response is returned as it is, without the Maybe wrapper used by the
                // verification path.
                return Result.Success(verificationResponseDto);
            }

            return Result<VerificationResponseDto>.Failure(result.Error.Value);
        }
    }
}
