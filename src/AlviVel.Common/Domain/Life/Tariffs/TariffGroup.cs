/*
 * An ordered set of tariff line items that applies from ValidFrom, with a strategy, a visibility
 * flag and a goal-adjustable flag. The two constructors differ only in AwardableFrom: the first
 * sets it to Nothing, the second takes it from the caller. Count, the indexer and enumeration read
 * the supplied list directly, keeping its order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlviVel.Maybe;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public class TariffGroup : IReadOnlyList<TariffLineItem>
    {
        private readonly IReadOnlyList<TariffLineItem> _lineItems;

        public TariffGroup(
            IReadOnlyList<TariffLineItem> orderedLineItems,
            UtcTime validFrom,
            TariffGroupStrategy strategy,
            bool visible,
            bool goalAdjustable = false)
        {
            // The line-item list and start time must be present; an empty list is allowed and
            // gives Count 0.
            if (orderedLineItems == null)
                throw new ArgumentNullException(nameof(orderedLineItems));
            if (validFrom is null)
                throw new ArgumentNullException(nameof(validFrom));

            Visible = visible;
            GoalAdjustable = goalAdjustable;
            // The caller's list is kept as given, not copied.
            _lineItems = orderedLineItems;
            Strategy = strategy;
            ValidFrom = validFrom;
            // Nothing here means no separate awardable start is recorded for the group.
            AwardableFrom = Maybe<UtcTime>.Nothing;
        }

        public TariffGroup(
            IReadOnlyList<TariffLineItem> orderedLineItems,
            UtcTime validFrom,
            TariffGroupStrategy strategy,
            bool visible,
            Maybe<UtcTime> awardableFrom,
            bool goalAdjustable = false)
        {
            if (orderedLineItems == null)
                throw new ArgumentNullException(nameof(orderedLineItems));
            if (validFrom is null)
                throw new ArgumentNullException(nameof(validFrom));
            // The Maybe itself must be supplied; to express no awardable start, pass Nothing
            // rather than null.
            if (awardableFrom is null)
                throw new ArgumentNullException(nameof(awardableFrom));

            Visible = visible;
            GoalAdjustable = goalAdjustable;
            _lineItems = orderedLineItems;
            Strategy = strategy;
            ValidFrom = validFrom;
            AwardableFrom = awardableFrom;
        }

        public bool Visible { get; }

        public TariffGroupStrategy Strategy { get; }

        public int Count => _lineItems.Count;

        public UtcTime ValidFrom { get; }

        public Maybe<UtcTime> AwardableFrom { get; }

        public TariffLineItem this[int index] => _lineItems[index];

        /// <summary>
        /// Internal, so it can be read only inside this assembly; it defaults to false in both
        /// constructors.
        /// </summary>
        internal bool GoalAdjustable { get; }

        #region IEnumerable

        public IEnumerator<TariffLineItem> GetEnumerator() => _lineItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _lineItems.GetEnumerator();

        #endregion IEnumerable
    }
}
