/*
 * Verifies an upgrade by sending the purchase token, new and previous product ids, transaction id
 * and platform to the subscription plan API. On success it stores the resulting purchase as the
 * last restored purchase in application state.
 */
using System.Threading.Tasks;

using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.State;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Purchasing.InAppPurchase.Verifiers
{
    public class UpgradePurchaseVerifier : PurchaseVerifier
    {
        public UpgradePurchaseVerifier(DeviceVersion deviceVersion, IDeserialise deserialiser, ILogger logger, ISubscriptionPlanApi subscriptionPlanApi, IApplicationState applicationState) : base(deviceVersion, deserialiser, logger, subscriptionPlanApi, applicationState) { }

        /// <summary>
        /// Set this before calling Verify, or null is sent as the previous product id.
        /// </summary>
        public string OldProductId { private get; set; }

        public override async Task<bool> Verify(string purchaseToken, string productId, string transactionId)
        {
            // The first argument is always a new, empty list of Guids.
            var verificationResult = await _subscriptionPlanApi.MakePurchase(new System.Collections.Generic.List<System.Guid>(), purchaseToken, productId, OldProductId, transactionId, _deviceVersion.Platform);
            // The stored transaction id comes from the API response rather than the transactionId
            // argument.
            if (verificationResult.Succeeded) _applicationState.LastRestoredPurchase = new Models.Purchasing.Purchase(verificationResult.Data.Value.TransactionId, productId, purchaseToken, default).ToMaybe();
            // On failure, application state is left unchanged and false is returned.
            return verificationResult.Succeeded;
        }
    }
}
