/*
 * Verifies an existing purchase when purchases are listed from the store: it asks the server to
 * restore from the purchase token and, on success, caches a Purchase in application state. The
 * cached Purchase has a default transaction date, unlike the ones BillingShim converts.
 */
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
    public class ActivePurchaseVerifier : PurchaseVerifier
    {
        public ActivePurchaseVerifier(ISubscriptionPlanApi subscriptionPlanApi, DeviceVersion deviceVersion, IDeserialise deserialiser, ILogger logger, IApplicationState applicationState) : base(deviceVersion, deserialiser, logger, subscriptionPlanApi, applicationState)
        {
        }

        public override async Task<bool> Verify(string purchaseToken, string productId, string transactionId)
        {
            // The token, product and platform identify the purchase to the server; transactionId
            // is ignored here.
            var verificationResult = await _subscriptionPlanApi.RestoreFromPurchaseToken(purchaseToken, productId, _deviceVersion.Platform);

            if(verificationResult.HasValue)
                _applicationState.LastRestoredPurchase = new Purchase(verificationResult.Value.TransactionId, productId, purchaseToken, default).ToMaybe();

            return verificationResult.HasValue;
        }
    }
}
