using System;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Support.Life
{
    /// <summary>
    /// Encapsulates an order definition for performing a shop purchase or renewal.
    /// </summary>
    public class ShopOrderDefinition
    {
        private readonly NonEmptyString _subscriptionId;
        private readonly NonEmptyString _productId;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="subscriptionId">The id of the subscription.</param>
        /// <param name="productId">The id of the database stored product being acquired.</param>
        /// <param name="category">The category of purchase being presented.</param>
        /// <exception cref="ArgumentNullException">Thrown when either id is null.</exception>
        public ShopOrderDefinition(NonEmptyString subscriptionId, NonEmptyString productId, ProductCategory category)
        {
            if (subscriptionId == null)
            {
                throw new ArgumentNullException(nameof(subscriptionId));
            }

            if (productId == null)
            {
                throw new ArgumentNullException(nameof(productId));
            }

            _subscriptionId = subscriptionId;
            _productId = productId;
            // RequiresRenewal and the coupon rule in ShopTransaction depend on Category.
            Category = category;
        }

        /// <summary>
        /// The subscription id acquired or renewed from a shop purchase.
        /// </summary>
        public NonEmptyString SubscriptionId => _subscriptionId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Support.Life.ShopOrderDefinition::SubscriptionId()' is null.");

        /// <summary>
        /// The product id from the database from which a shop purchase was made.
        /// </summary>
        public NonEmptyString ProductId => _productId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Support.Life.ShopOrderDefinition::ProductId()' is null.");
        
        /// <summary>
        ///  The product category to purchase from the shop.
        /// </summary>
        public ProductCategory Category { get; }

        /// <summary>
        /// Does the purchase require renewal rather than a first time purchase.
        /// </summary>
        public bool RequiresRenewal => Category == ProductCategory.Renewal;

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Comparing with null throws instead of returning false.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj is ShopOrderDefinition order && Equals(order);
        }

        /// <summary>
        ///     Checks if the order provided is the same as this one.
        /// </summary>
        /// <param name="other">The order to check.</param>
        /// <returns>True if the orders are equivalent.</returns>
        protected bool Equals(ShopOrderDefinition other)
        {
            // Category is left out, so orders that differ only by category are equal and share a
            // hash.
            return Equals(SubscriptionId, other.SubscriptionId) &&
                   Equals(ProductId, other.ProductId);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                return ((SubscriptionId != null ? SubscriptionId.GetHashCode() : 0) * 397) ^ (ProductId != null ? ProductId.GetHashCode() : 0);
            }
        }
    }
}
