/*
 * Declares the asynchronous subscription operations: finding or restoring a purchase, each
 * returned as a Maybe, buying or changing a product, checking the device, and notifying of a
 * purchase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public interface ISubscriptionPurchaser
    {
        Task<Maybe<Models.Purchasing.Purchase>> GetActivePurchase();

        Task<PurchaseResult> Purchase(string productId, List<Guid> dogIds);

        Task<PurchaseResult> ChangePurchase(string oldProductId, string newProductId, string originalPurchaseToken);

        Task<Maybe<Models.Purchasing.Purchase>> RestorePurchase();

        /// <summary>
        /// Returns only a bool, whereas GetActivePurchase returns the purchase itself.
        /// </summary>
        Task<bool> DeviceHasActivePurchase();
        /// <summary>
        /// Returns a plain Task, so callers get no result back.
        /// </summary>
        Task NotifyOfPurchase();
    }
}
