/*
 * A line item carried inside a tariff, with the points it awards, a typed target value and a
 * display order. The constructor copies the id, description and validity from the given line item
 * and throws if it or the target is null.
 */
using AlviVel.Common.Serialisation;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public class TariffLineItem : LineItem, IAwardable
    {
        /// <summary>
        /// Takes the id, description and validity of the given line item.
        /// </summary>
        public TariffLineItem(LineItem lineItem, int points, RuntimeTypedObject targetValue, int displayOrder)
            : base((lineItem ?? throw new System.ArgumentNullException(nameof(lineItem))).Id, lineItem.Description, lineItem.IsValid)
        {
            Points = points;
            Target = targetValue ?? throw new System.ArgumentNullException(nameof(targetValue));
            DisplayOrder = displayOrder;
        }

        public int Points { get; }
        public RuntimeTypedObject Target { get; }

        public int DisplayOrder { get; }

        #region Equality

        /// <summary>
        /// The hash depends only on Id, so items with the same Id but different points or target
        /// share a hash.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();

        #endregion Equality
    }
}
