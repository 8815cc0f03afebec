/*
 * Declares the asynchronous contract for store billing: reading existing purchases and store
 * products, buying a product for a list of Guids, and upgrading a purchased subscription.
 */
using System;
using AlviVel.Mobile.Models.Purchasing;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public interface IBillingShim
    {
        Task<IEnumerable<Models.Purchasing.Purchase>> GetPurchased();

        Task<PurchaseResult> Purchase(string productId, List<Guid> dogId);

        Task<PurchaseResult> UpgradePurchasedSubscription(
            string oldProductId,
            string newProductId,
            string originalPurchaseToken);

        /// <summary>
        /// The params array lets callers pass any number of product ids, including none.
        /// </summary>
        Task<IEnumerable<StoreProduct>> GetProducts(params string[] ids);
    }
}
