/*
 * Asynchronously loads all subscription plan products from the server, returning a Maybe that may
 * hold no list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Support.Life;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Purchasing.InAppPurchase
{
    public interface ISubscriptionProductPlanProvider
    {
        Task<Maybe<List<SubscriptionPlanProduct>>> GetAllProductPlansFromServer();
    }
}
