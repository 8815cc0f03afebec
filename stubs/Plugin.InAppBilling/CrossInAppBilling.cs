// Stand-in for the Plugin.InAppBilling package: a store that takes no payment unless a test allows it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new StandInStore();

        /// <summary>
        /// For tests only. False (the default): nothing has been bought and every purchase or
        /// upgrade fails with PurchaseError.PaymentInvalid. True: purchases are paid, checked with
        /// the caller's verifier and kept, so GetPurchasesAsync lists them. Nothing in the app or
        /// the stand-ins sets it.
        /// </summary>
        public static bool PaymentsAccepted { get; set; }
    }

    /// <summary>
    /// Lists every product asked for at a price of £0.00, and keeps the purchases made while
    /// payments are accepted. The signed data handed to verifiers is Google Play style JSON
    /// (orderId "GPA.…", productId, purchaseToken).
    /// </summary>
    internal class StandInStore : IInAppBilling
    {
        private readonly object _sync = new object();
        private readonly List<InAppBillingPurchase> _purchases = new List<InAppBillingPurchase>();

        public Task<bool> ConnectAsync(bool enablePendingPurchases)
        {
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            IEnumerable<InAppBillingProduct> products = (productIds ?? new string[0])
                .Select(id => new InAppBillingProduct
                {
                    ProductId = id,
                    Name = id,
                    LocalizedPrice = "£0.00",
                    CurrencyCode = "GBP"
                })
                .ToList();
            return Task.FromResult(products);
        }

        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase)
        {
            List<InAppBillingPurchase> purchases;
            lock (_sync)
            {
                purchases = _purchases.ToList();
            }

            var verified = new List<InAppBillingPurchase>();
            foreach (var purchase in purchases)
            {
                if (await Verify(purchase, verifyPurchase))
                {
                    verified.Add(purchase);
                }
            }

            return verified;
        }

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase)
        {
            EnsurePaid();

            var purchase = NewPurchase(productId);
            if (!await Verify(purchase, verifyPurchase))
            {
                return null;
            }

            lock (_sync)
            {
                _purchases.Add(purchase);
            }

            return purchase;
        }

        /// <summary>
        /// The new subscription replaces the one with the given product and token.
        /// </summary>
        public async Task<InAppBillingPurchase> UpgradePurchasedSubscriptionAsync(string oldProductId, string newProductId,
            string purchaseTokenOfOriginalSubscription, int prorationMode, IInAppBillingVerifyPurchase verifyPurchase)
        {
            EnsurePaid();

            lock (_sync)
            {
                if (!_purchases.Any(p => p.ProductId == oldProductId && p.PurchaseToken == purchaseTokenOfOriginalSubscription))
                {
                    throw new InAppBillingPurchaseException(PurchaseError.GeneralError,
                        $"No subscription to {oldProductId} with the given purchase token.");
                }
            }

            var purchase = NewPurchase(newProductId);
            if (!await Verify(purchase, verifyPurchase))
            {
                return null;
            }

            lock (_sync)
            {
                _purchases.RemoveAll(p => p.ProductId == oldProductId && p.PurchaseToken == purchaseTokenOfOriginalSubscription);
                _purchases.Add(purchase);
            }

            return purchase;
        }

        private static void EnsurePaid()
        {
            if (!CrossInAppBilling.PaymentsAccepted)
            {
                throw new InAppBillingPurchaseException(PurchaseError.PaymentInvalid, "The payment was not made.");
            }
        }

        private static InAppBillingPurchase NewPurchase(string productId)
        {
            var digits = string.Join("-", new[] { 4, 4, 4, 5 }.Select(length =>
                string.Concat(Enumerable.Range(0, length).Select(_ => RandomNumberGenerator.GetInt32(10)))));
            return new InAppBillingPurchase
            {
                Id = "GPA." + digits,
                ProductId = productId,
                PurchaseToken = Guid.NewGuid().ToString("N"),
                TransactionDateUtc = DateTime.UtcNow
            };
        }

        private static async Task<bool> Verify(InAppBillingPurchase purchase, IInAppBillingVerifyPurchase verifyPurchase)
        {
            if (verifyPurchase == null)
            {
                return true;
            }

            var signedData = JsonSerializer.Serialize(new
            {
                orderId = purchase.Id,
                productId = purchase.ProductId,
                purchaseToken = purchase.PurchaseToken
            });
            return await verifyPurchase.VerifyPurchase(signedData, string.Empty, purchase.ProductId, purchase.Id);
        }
    }
}
