/*
 * Verifies a new purchase by registering it with the server together with the dog ids supplied
 * through the factory. On success it caches the purchase in application state, and it always
 * clears the dog ids afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.Purchasing.InAppPurchase.Verifiers
{
    public class MakePurchaseVerifier : PurchaseVerifier
    {
        public MakePurchaseVerifier(DeviceVersion deviceVersion,
            ISubscriptionPlanApi subscriptionPlanApi, IApplicationState applicationState, IDeserialise deserialiser, ILogger logger) : base(
            deviceVersion, deserialiser, logger, subscriptionPlanApi, applicationState)
        {
        }

        /// <summary>
        /// Write-only from outside; the factory assigns the caller's list itself, not a copy.
        /// </summary>
        public List<Guid> DogIds { private get; set; } = new List<Guid>();

        public override async Task<bool> Verify(string purchaseToken, string productId, string transactionId)
        {
            var verificationResult = await _subscriptionPlanApi.MakePurchase(DogIds, purchaseToken, productId, string.Empty,
                transactionId, _deviceVersion.Platform);

            // On failure the cached purchase is left as it was.
            if (verificationResult.Succeeded)
            {
                _applicationState.LastRestoredPurchase = new Purchase(verificationResult.Data.Value.TransactionId, productId, purchaseToken, default).ToMaybe();
            }
            
            // Runs on success and failure; because the setter stored the caller's reference, this
            // empties the list passed to GetVerifierForPurchasing.
            DogIds.Clear();

            return verificationResult.Succeeded;
        }
    }
}
