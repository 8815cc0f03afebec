// Stand-in for the Plugin.InAppBilling package: the store contract and its data as the code uses them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases);

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase);

        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase);

        Task<InAppBillingPurchase> UpgradePurchasedSubscriptionAsync(string oldProductId, string newProductId,
            string purchaseTokenOfOriginalSubscription, int prorationMode, IInAppBillingVerifyPurchase verifyPurchase);
    }

    /// <summary>
    /// Checks a purchase before the store hands it out.
    /// </summary>
    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    /// <summary>
    /// Only Subscription is declared here, unlike the plugin's enum, which also has InAppPurchase,
    /// so this stub cannot name one-time products.
    /// </summary>
    public enum ItemType
    {
        Subscription
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public DateTime TransactionDateUtc { get; set; }
    }

    /// <summary>
    /// Four values only, where the plugin also has others such as BillingUnavailable and
    /// AlreadyOwned.
    /// </summary>
    public enum PurchaseError
    {
        GeneralError,
        UserCancelled,
        ServiceUnavailable,
        /// <summary>
        /// The payment was not made.
        /// </summary>
        PaymentInvalid
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}
