/*
 * Declares the async client contract for subscription plans: listing products, finding a plan by
 * transaction id, adding, removing or replacing dogs on a plan, and verifying purchases for a
 * given application platform. Every plan and purchase call returns a Result.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support.Life;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.InAppPurchase
{
    public interface ISubscriptionPlanApi
    {
        Task<Result<List<SubscriptionPlanProduct>>> GetProducts();
        Task<Result<SubscriptionPlanDto>> GetSubscriptionPlanForOrderId(string transactionId);
        Task<Result<SubscriptionPlanDto>> AddDogToSubscriptionPlan(Guid subscriptionPlanId, Guid dogId);
        Task<Result<SubscriptionPlanDto>> RemoveDogFromSubscriptionPlan(Guid dogId);
        Task<Result<SubscriptionPlanDto>> ReplaceDogOnSubscriptionPlan(Guid subscriptionPlanId, Guid dogToAdd, Guid dogToRemove);
        Task<Result<VerificationResponseDto>> MakePurchase(List<Guid> dogIds, string purchaseToken, string productId, string oldProductId, string transactionId, ApplicationPlatform platform);
        /// <summary>
        /// This member and PurchaseIsInvalid below return a bare Maybe and a bare bool instead of a
        /// Result, so callers get no error detail from them, only a value or none, or true or
        /// false.
        /// </summary>
        Task<Maybe<VerificationResponseDto>> RestoreFromPurchaseToken(string purchaseToken, string productId, ApplicationPlatform platform);
        Task<bool> PurchaseIsInvalid(string purchaseToken, string productId, ApplicationPlatform platform);
    }
}
