/*
 * The top level of the points ledger: it takes every transaction and groups them into month
 * groups, sorted newest month first. Its range is AllTime, which accepts every item, so no
 * transaction is ever outside the ledger. Each new month group is created from the local date of
 * the first transaction that needs it.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Time;
using AlviVel.Mobile.Collections;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Localize.Time;

namespace AlviVel.Mobile.ViewModels.Points
{
    public class PointsTransactionLedgerViewModel : GroupCollection<PointsTransactionViewModel, PointsTransactionMonthViewModel, LocalTime>
    {
        readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;

        public PointsTransactionLedgerViewModel(ILocalisedDateTimeProvider localisedDateTimeProvider)
            : base(new MonthCollectionSortDescending())
        {
            _localisedDateTimeProvider = localisedDateTimeProvider;
        }

        public override IRange<LocalTime> Range => new AllTime();

        protected override PointsTransactionMonthViewModel CreateNewGroup(PointsTransactionViewModel item)
        {
            // The month is keyed on the start of the month of the transaction's local time, so
            // transactions near midnight fall in the month of the dog owner's zone given to
            // PointsTransactionViewModel.
            return new PointsTransactionMonthViewModel(new Month(item.RangeComparer.Date.StartOfMonth()), _localisedDateTimeProvider);
        }

        /// <summary>
        /// Adds items one at a time so each one goes through the normal grouping in Add.
        /// </summary>
        public void AddRange(IEnumerable<PointsTransactionViewModel> pointsTransactionViewModels)
        {
            foreach (var transaction in pointsTransactionViewModels)
            {
                Add(transaction);
            }
        }

        class AllTime : IRange<LocalTime>
        {
            /// <summary>
            /// Always true, so Add never turns an item away at this level.
            /// </summary>
            public bool Contains(LocalTime rangeComparer) => true;
        }

        public class MonthCollectionSortDescending : IComparer<PointsTransactionMonthViewModel>
        {
            public int Compare(PointsTransactionMonthViewModel x, PointsTransactionMonthViewModel y)
            {
                // Reversed comparison, so a later month start sorts first.
                return y.Month.StartOf.CompareTo(x.Month.StartOf);
            }
        }
    }
}
