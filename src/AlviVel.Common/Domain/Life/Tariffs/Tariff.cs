/*
 * A tariff made of line-item groups that also reads as one flat list of line items. The
 * constructor flattens every group in order into a new list, copied by ToList, and Count, the
 * indexer and enumeration all use it. E.g. groups [A, B] and [C] give Count 3 and this[2] = C.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Time;
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public sealed class Tariff : ITariff, IReadOnlyList<TariffLineItem>, IIdentifiable
    {
        private readonly IReadOnlyList<TariffLineItem> _tariffLineItems;

        public Tariff(Guid id, IReadOnlyList<TariffGroup> groupList)
        {
            if (groupList == null)
                throw new ArgumentNullException(nameof(groupList));

            Id = id;
            Groups = groupList;

            // Flattened once here, so later changes to the supplied group list do not reach Count
            // or the indexer.
            _tariffLineItems = FlatLineItems(Groups);
        }

        public IReadOnlyList<TariffGroup> Groups { get; }

        public Guid Id { get; }

        public IReadOnlyList<TariffLineItem> GetVisibleLineItems()
        {
            // Re-flattens on each call and skips hidden groups; with [C] hidden, the example gives
            // [A, B].
            return FlatLineItems(Groups.Where(l => l.Visible));
        }

        public int Count => _tariffLineItems.Count;

        public TariffGroup GetGroup(int index) => Groups[index];

        public TariffLineItem this[int index] => _tariffLineItems[index];

        private static IReadOnlyList<TariffLineItem> FlatLineItems(
            IEnumerable<TariffGroup> tariffGroup) =>
            tariffGroup.SelectMany(g => g)
                .ToList();

        #region IEnumerable

        public IEnumerator<TariffLineItem> GetEnumerator() => _tariffLineItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion IEnumerable
    }
}
