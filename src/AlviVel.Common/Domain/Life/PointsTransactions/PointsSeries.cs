using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Collections;

using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Typing;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Life.PointsTransactions
{
    public class PointsSeries : TimeSeries<PointsTransaction,Occurrence<PointsTransaction>>
    {
        public PointsSeries()
        {
        }

        public PointsSeries(IEnumerable<Occurrence<PointsTransaction>> occurrences)
            : base(occurrences)
        {
            if (occurrences == null)
                throw new ArgumentNullException(nameof(occurrences));
        }

        public PointsSeries(TimeSeries<PointsTransaction, Occurrence<PointsTransaction>> timeSeries)
            : base(timeSeries)
        {
            if (timeSeries == null)
                throw new ArgumentNullException(nameof(timeSeries));
        }

        /// <summary>
        /// The transactions that take effect: for each line item, the earliest and then longest
        /// of every group of overlapping transactions.
        /// </summary>
        public PointsSeries EffectivePointsTransactions()
            => new PointsSeries(FirstThenLongestOfEachOverlappingTransaction(this));

        /// <summary>
        /// Whether the provided point transaction is effective under instantaneous now timestamp 
        /// given existing transactions that are present on the wallet.
        /// </summary>
        /// <param name="pointsTransaction">The point transaction to test</param>
        public bool IsEffective(PointsTransaction pointsTransaction)
        {
            if (pointsTransaction == null)
                throw new ArgumentNullException(nameof(pointsTransaction));

            // The transaction is not effective if an accepted transaction for the same line item
            // overlaps it and would come first in the ordering. Ties on range go to the earlier or
            // same transaction time.
            return !FirstThenLongestOfEachOverlappingTransaction(this)
                .Where(pto => pto.Value.LineItem.Id == pointsTransaction.LineItem.Id // same line item
                            && pto.Value.Range.OverlapsWith(pointsTransaction.Range))// and properly overlaps with provided point transaction's range
                .Any(pto =>
                    RangeStartsEarlier(pto.Value.Range, pointsTransaction.Range) // awarded range started earlier
                    || RangeStartsAtTheSameTimeAndIsLonger(pto.Value.Range, pointsTransaction.Range) // or awarded range started at the same time but is longer
                    || (RangeIsTheSame(pto.Value.Range, pointsTransaction.Range) // range is the same but existing and awarded at earlier time
                        && pto.Value.TransactionTime <= pointsTransaction.TransactionTime)
                    );
        }

        private bool RangeStartsEarlier(UtcTimeRange first, UtcTimeRange second)
            => first.Minimum < second.Minimum;

        private bool RangeStartsAtTheSameTimeAndIsLonger(UtcTimeRange first, UtcTimeRange second)
            => first.Minimum == second.Minimum && first.Maximum > second.Maximum;

        private bool RangeIsTheSame(UtcTimeRange first, UtcTimeRange second) => first.Equals(second);

        /// <summary>
        /// Within each line item, walks the transactions from earliest start, then longest, then
        /// earliest transaction time, and then earliest occurrence. It keeps each one that does not
        /// overlap the last one kept.
        /// </summary>
        private IEnumerable<Occurrence<PointsTransaction>> FirstThenLongestOfEachOverlappingTransaction(
            IEnumerable<Occurrence<PointsTransaction>> pointsTransactionOccurrences)
        {
            var grouped = pointsTransactionOccurrences.GroupBy(pto => pto.Value.LineItem.Id);
            foreach (var g in grouped)
            {
                // order by earliest range and longest
                var ordered = g.OrderBy(pto => pto.Value.Range.Minimum)
                    .ThenByDescending(pto => pto.Value.Range.Maximum)
                    .ThenBy(pto => pto.Value.TransactionTime) // previously awarded points have priority
                    .ThenBy(pto => pto.Time); // previously occured transaction has priority, this last one is to prevent some points to be disregarded.

                // Each line item's group starts with no range kept, so its first transaction is
                // always kept.
                UtcTimeRange lastAcceptedRange = null;
                foreach (var occurrence in ordered)
                {
                    // A transaction is tested only against the last one kept, not against any it
                    // skipped. For example, with [1,5] kept, [3,8] is dropped and [6,9] is then
                    // kept.
                    if (lastAcceptedRange == null
                        || !lastAcceptedRange.OverlapsWith(occurrence.Value.Range))
                    {
                        lastAcceptedRange = occurrence.Value.Range;
                        yield return occurrence;
                    }
                }
                lastAcceptedRange = null;
            }
        }
    }
}
