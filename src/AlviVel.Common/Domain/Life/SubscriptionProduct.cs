/*
 * Wraps a product SKU string and treats two instances as equal when their SKUs match, taking the
 * hash code from the SKU so it stays consistent with Equals.
 */
using System;
using JetBrains.Annotations;

namespace AlviVel.Common.Domain.Life
{
    public class SubscriptionProduct
    {
        private readonly string _sku;

        public SubscriptionProduct([NotNull]string sku)
        {
            if (sku == null)
            {
                throw new ArgumentNullException(nameof(sku));
            }

            _sku = sku;
        }

        [NotNull]
        public string Sku => _sku;

        public override bool Equals(object obj)
        {
            // A null argument throws instead of returning false, and other types compare unequal.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return (obj as SubscriptionProduct)?.Sku == Sku;
        }

        public override int GetHashCode()
        {
            return Sku?.GetHashCode() ?? 0;
        }
    }
}
