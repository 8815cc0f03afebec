/*
 * Base for ITariff wrappers: holds a Tariff, gives subclasses its groups through Group, and
 * forwards GetVisibleLineItems to it unchanged.
 */
using System.Collections.Generic;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public abstract class TariffDecorator : ITariff
    {
        private readonly Tariff _tariff;

        protected TariffDecorator(Tariff tariff)
        {
            _tariff = tariff;
        }

        protected IReadOnlyList<TariffGroup> Group => _tariff.Groups;

        public IReadOnlyList<TariffLineItem> GetVisibleLineItems()
            => _tariff.GetVisibleLineItems();
    }
}
