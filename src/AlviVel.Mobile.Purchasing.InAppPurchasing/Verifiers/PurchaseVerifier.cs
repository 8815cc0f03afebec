/*
 * Base for the verifiers the billing plugin calls back into. VerifyPurchase normalizes the
 * platform's purchase data into token, product id and transaction id, then hands them to the
 * subclass's Verify. On Android the signed data is Google purchase JSON, which it deserializes;
 * elsewhere the arguments pass through unchanged. Any exception is logged and reported as a failed
 * verification, so no exception reaches the plugin from here.
 */
using System.Threading.Tasks;
using Plugin.InAppBilling;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.Purchasing.InAppPurchase.Verifiers
{
    public abstract class PurchaseVerifier : IInAppBillingVerifyPurchase
    {
        protected readonly DeviceVersion _deviceVersion;
        protected readonly ISubscriptionPlanApi _subscriptionPlanApi;
        protected readonly IApplicationState _applicationState;
        private readonly IDeserialise _deserialiser;
        private readonly ILogger _logger;

        protected PurchaseVerifier(DeviceVersion deviceVersion,
            IDeserialise deserialiser, ILogger logger, ISubscriptionPlanApi subscriptionPlanApi, IApplicationState applicationState)
        {
            _deviceVersion = deviceVersion;
            _deserialiser = deserialiser;
            _logger = logger;
            _subscriptionPlanApi = subscriptionPlanApi;
            _applicationState = applicationState;
        }

        /// <summary>
        /// Entry point the plugin calls; productId and transactionId are optional because Android
        /// derives both from signedData.
        /// </summary>
        public async Task<bool> VerifyPurchase(string signedData, string signature, string productId = null,
            string transactionId = null)
        {
            try
            {
                if (_deviceVersion.Platform == ApplicationPlatform.Android)
                {
                    var payInfo =
                        _deserialiser.Deserialise<GooglePayInfo>(signedData);

                    // The token replaces signedData, so subclasses always receive a purchase token
                    // as their first argument.
                    signedData = payInfo.PurchaseToken;
                    productId = payInfo.ProductId;
                    // Keeps the second dot-separated segment of OrderId, matching how
                    // BillingShim.ConvertToPurchase cuts Android ids.
                    transactionId = payInfo.OrderId.Split('.')[1];
                }

                return await Verify(signedData, productId, transactionId);
            }
            catch (System.Exception ex)
            {
                // Deserialization, id splitting and server errors all end here as false.
                _logger.Log(LogEntry.Error(this,
                    LogData.Create(ex)));

                return false;
            }
        }

        /// <summary>
        /// Subclasses contact the server and decide validity; they receive already normalized
        /// values.
        /// </summary>
        public abstract Task<bool> Verify(string purchaseToken, string productId, string transactionId);

        /// <summary>
        /// Holds only the three fields read from the Google purchase JSON.
        /// </summary>
        private class GooglePayInfo
        {
            public string OrderId { get; set; }
            public string ProductId { get; set; }
            public string PurchaseToken { get; set; }
        }
    }
}
