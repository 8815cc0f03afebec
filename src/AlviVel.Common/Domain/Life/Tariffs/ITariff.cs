/*
 * A tariff contract returning its visible line items as a read-only list.
 */
using System.Collections.Generic;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public interface ITariff
    {
        IReadOnlyList<TariffLineItem> GetVisibleLineItems();
    }
}
