/*
 * Asynchronously fetches store products as master subscriptions, wrapped in a Maybe so that the
 * result can be absent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public interface IStoreProductProvider
    {
        Task<Maybe<IEnumerable<MasterSubscription>>> GetProductsFromStore();
    }
}
