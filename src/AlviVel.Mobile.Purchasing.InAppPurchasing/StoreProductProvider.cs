/*
 * Builds the list of subscriptions on offer by joining the server's plan list with the store's
 * product details. Plan ids from the server drive the store query, and each store product is
 * matched back to its plan to get its dog count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Support.Life;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public class StoreProductProvider : IStoreProductProvider
    {
        private readonly ISubscriptionProductPlanProvider _planProvider;
        private readonly IBillingShim _billingShim;

        public StoreProductProvider(ISubscriptionProductPlanProvider planProvider, IBillingShim billingShim)
        {
            _planProvider = planProvider;
            _billingShim = billingShim;
        }

        public async Task<Maybe<IEnumerable<MasterSubscription>>> GetProductsFromStore()
        {
            var maybeProducts = await _planProvider.GetAllProductPlansFromServer();

            if (maybeProducts.HasValue)
            {
                var data = maybeProducts.Value;

                // Store products are requested only for ids the server knows about.
                var ids = data.Select(s => s.ProductId);

                var maybeBillingProducts = await _billingShim.GetProducts(ids.ToArray());

                // An empty store answer, including a failed store connection, which BillingShim
                // reports as empty, yields Nothing, the same as a failed server call.
                if (maybeBillingProducts.Count() > 0)
                {
                    // Single needs exactly one server plan per store product id; no match, or two
                    // plans with the same id, throws.
                    return maybeBillingProducts.Select(p => new MasterSubscription(p.Id, p.Price,
                        p.DisplayName, p.CurrencyCode,
                        maybeProducts.Value.Single(s => s.ProductId == p.Id).NumberOfDogs)).ToMaybe();
                }
            }

            return Maybe<IEnumerable<MasterSubscription>>.Nothing;
        }
    }
}
