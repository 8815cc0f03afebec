/*
 * Wraps the static CrossInAppBilling plugin for subscription items: each public call connects,
 * runs exactly one store operation and disconnects in a finally block, so no connection outlives a
 * call. Read operations go through PerformTaskWithChecks, which turns any failure into
 * Maybe.Nothing, and the public methods then turn that into an empty sequence. Purchases and
 * upgrades go through PerformProductPurchasingTask, which always returns a PurchaseResult holding
 * either a converted Purchase or a PurchaseError. Verifiers from the factory are handed to the
 * plugin, so server-side verification runs inside the store call. User cancellation is never
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;
using Plugin.InAppBilling;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public class BillingShim : IBillingShim
    {
        private readonly ILogger _logger;
        private readonly IBillingShimVerificationFactory _verificationFactory;
        private readonly DeviceVersion _deviceVersion;

        public BillingShim(ILogger logger, IBillingShimVerificationFactory verificationFactory, DeviceVersion deviceVersion)
        {
            _logger = logger;
            _verificationFactory = verificationFactory;
            _deviceVersion = deviceVersion;
        }

        /// <summary>
        /// Queries subscription items only; a failed connection, a thrown exception and an empty
        /// store answer all come back as an empty sequence, never null.
        /// </summary>
        public async Task<IEnumerable<StoreProduct>> GetProducts(params string[] ids)
        {
            Maybe<IEnumerable<InAppBillingProduct>> maybeProducts = await PerformTaskWithChecks(async billing =>
                await billing.GetProductInfoAsync(ItemType.Subscription, ids));

            // Select is lazy, so each StoreProduct is built when the caller enumerates the result,
            // not inside this method.
            IEnumerable<StoreProduct> products = maybeProducts.HasValue
                ? maybeProducts.Value.Select(inAppBillingProduct => new StoreProduct(inAppBillingProduct.ProductId,
                    inAppBillingProduct.LocalizedPrice, inAppBillingProduct.Name, inAppBillingProduct.CurrencyCode))
                : new List<StoreProduct>();

            return products;
        }

        /// <summary>
        /// The verifier for active purchases is fetched before the store call and handed to it, so
        /// each returned store purchase can be checked against the server.
        /// </summary>
        public async Task<IEnumerable<Purchase>> GetPurchased()
        {
            Maybe<IEnumerable<InAppBillingPurchase>> maybePurchasesFromStore = await PerformTaskWithChecks(
                async billing =>
                    await billing.GetPurchasesAsync(ItemType.Subscription,
                        _verificationFactory.GetVerifierForCheckingActive()));

            // ConvertToPurchase runs lazily during enumeration, so its Android id split happens in
            // the caller's enumeration, outside the try/catch of PerformTaskWithChecks.
            IEnumerable<Purchase> purchases = maybePurchasesFromStore.HasValue
                ? maybePurchasesFromStore.Value.Select(inAppBillingPurchase => ConvertToPurchase(inAppBillingPurchase))
                : new List<Purchase>();

            return purchases;
        }

        /// <summary>
        /// The factory stores dogIds on its shared purchase verifier before PurchaseAsync starts,
        /// so the verifier sees them when the plugin calls back.
        /// </summary>
        public async Task<PurchaseResult> Purchase(string productId, List<Guid> dogIds)
        {
            var result = await PerformProductPurchasingTask(async billing =>
                await billing.PurchaseAsync(productId, ItemType.Subscription,
                    _verificationFactory.GetVerifierForPurchasing(dogIds)));

            return result;
        }

        public async Task<PurchaseResult> UpgradePurchasedSubscription(string oldProductId, string newProductId,
            string originalPurchaseToken)
        {
            var result = await PerformProductPurchasingTask(async billing =>
                await billing.UpgradePurchasedSubscriptionAsync(oldProductId, newProductId, originalPurchaseToken,
                    (int) ItemType.Subscription,
                    _verificationFactory.GetVerifierForUpgrading(oldProductId)));

            // On Android, a successful upgrade is recorded at error level with the original token,
            // the old product id and the new receipt token.
            if (_deviceVersion.Platform == ApplicationPlatform.Android && result.Purchase.HasValue)
            {
                _logger.Log(LogEntry.Error(this,
                    LogData.Create("Upgraded android purchase", originalPurchaseToken, oldProductId,
                        result.Purchase.Value.ReceiptToken)));
            }

            return result;
        }

        /// <summary>
        /// Android keeps only the second dot-separated segment of the store id, the same cut
        /// PurchaseVerifier makes on OrderId, so order ids agree across both paths; other platforms
        /// keep Id unchanged.
        /// </summary>
        private Purchase ConvertToPurchase(InAppBillingPurchase purchase)
        {
            var orderId = purchase.Id;

            if (_deviceVersion.Platform == ApplicationPlatform.Android)
            {
                orderId = orderId.Split('.')[1];
            }

            return new Purchase(orderId, purchase.ProductId, purchase.PurchaseToken,
                purchase.TransactionDateUtc);
        }

        /// <summary>
        /// Generic helper for read calls: Nothing on a failed connection or on any exception,
        /// otherwise the wrapped result.
        /// </summary>
        private async Task<Maybe<T>> PerformTaskWithChecks<T>(Func<IInAppBilling, Task<T>> storeFunction)
        {
            // stupid plugin. can't have ctor injection.
            var billing = CrossInAppBilling.Current;

            try
            {
                var connected = await billing.ConnectAsync(true);

                if (!connected)
                {
                    return Maybe<T>.Nothing;
                }

                var result = await storeFunction.Invoke(billing);

                return result.ToMaybe();
            }
            catch (InAppBillingPurchaseException purchaseException)
            {
                if (purchaseException.PurchaseError != PurchaseError.UserCancelled)
                {
                    _logger.Log(LogEntry.Error(this,
                        LogData.Create(purchaseException)));
                }

                return Maybe<T>.Nothing;
            }
            catch (Exception exception)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(exception)));

                return Maybe<T>.Nothing;
            }
            finally
            {
                // Runs on every exit path, including the early return when ConnectAsync reports
                // false.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Purchase counterpart of PerformTaskWithChecks that reports why a purchase failed instead
        /// of collapsing every failure to Nothing.
        /// </summary>
        private async Task<PurchaseResult> PerformProductPurchasingTask(
            Func<IInAppBilling, Task<InAppBillingPurchase>> purchasingFunction)
        {
            // stupid plugin. can't have ctor injection.
            var billing = CrossInAppBilling.Current;

            try
            {
                var connected = await billing.ConnectAsync(true);

                if (!connected)
                {
                    return new PurchaseResult(PurchaseError.ServiceUnavailable);
                }

                var purchase = await purchasingFunction.Invoke(billing);

                // A null purchase from the plugin is reported as GeneralError.
                return purchase != null
                    ? new PurchaseResult(ConvertToPurchase(purchase))
                    : new PurchaseResult(PurchaseError.GeneralError);
            }
            catch (InAppBillingPurchaseException purchaseException)
            {
                if (purchaseException.PurchaseError != PurchaseError.UserCancelled)
                {
                    _logger.Log(LogEntry.Error(this,
                        LogData.Create(purchaseException)));
                }

                // The plugin's own error is passed through, including UserCancelled, which is
                // returned but not logged.
                return new PurchaseResult(purchaseException.PurchaseError);
            }
            catch (Exception exception)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(exception)));

                return new PurchaseResult(PurchaseError.GeneralError);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }
    }
}
