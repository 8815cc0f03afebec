/*
 * Wraps an optional product list from the store and reports whether it holds at least one product.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;

namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    internal class LifeState
    {
        public Maybe<IEnumerable<MasterSubscription>> Products { get; } = Maybe<IEnumerable<MasterSubscription>>.Nothing;

        public LifeState(Maybe<IEnumerable<MasterSubscription>> products)
        {
            this.Products = products;
        }

        /// <summary>
        /// Both Nothing and an empty list count as incomplete.
        /// </summary>
        public bool IsComplete => this.Products.HasValue && this.Products.Value.Count() > 0;
    }
}
