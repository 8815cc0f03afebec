/*
 * Wraps one tariff line item in its own TariffGroup, either visible or hidden. Both methods first
 * reject a null item or start time, then use the TariffGroup constructor that takes no
 * AwardableFrom, so the resulting group has AwardableFrom set to Nothing and GoalAdjustable left
 * false.
 */
using System;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public static class TariffLineItemExtension
    {
        public static TariffGroup ToVisibleSingleItemTariffGroup
            (this TariffLineItem lineItem, TariffGroupStrategy strategy, Time.UtcTime validFrom)
        {
            if (lineItem == null)
                throw new ArgumentNullException(nameof(lineItem));
            if (validFrom is null)
                throw new ArgumentNullException(nameof(validFrom));

            return new TariffGroup(lineItem.ToSingleItemList(), validFrom, strategy, visible: true);
        }

        public static TariffGroup ToHiddenSingleItemTariffGroup
            (this TariffLineItem lineItem, TariffGroupStrategy strategy, Time.UtcTime validFrom)
        {
            if (lineItem == null)
                throw new ArgumentNullException(nameof(lineItem));
            if (validFrom is null)
                throw new ArgumentNullException(nameof(validFrom));

            // Same as the visible variant except the group is created with visible set to false,
            // so Tariff.GetVisibleLineItems leaves it out.
            return new TariffGroup(lineItem.ToSingleItemList(), validFrom, strategy, visible: false);
        }
    }
}
