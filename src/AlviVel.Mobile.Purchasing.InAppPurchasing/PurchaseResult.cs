/*
 * Holds the outcome of a store purchase or upgrade: each constructor fills exactly one of Purchase
 * and PurchaseError and leaves the other as Nothing, so callers check HasValue to see which
 * outcome occurred.
 */
using System;
using Plugin.InAppBilling;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public class PurchaseResult
    {
        public PurchaseResult(Purchase purchase)
        {
            // Rejects null so that a successful result always carries a real Purchase.
            if (purchase == null) throw new ArgumentNullException(nameof(purchase));

            Purchase = purchase.ToMaybe();
            PurchaseError = Maybe<PurchaseError>.Nothing;
        }

        public PurchaseResult(PurchaseError failedBecause)
        {
            Purchase = Maybe<Purchase>.Nothing;
            PurchaseError = failedBecause.ToMaybe();
        }

        public Maybe<PurchaseError> PurchaseError { get; }
        public Maybe<Purchase> Purchase { get; }
    }
}
