/*
 * A month group holding day groups, newest day first, with a points total that sums the day
 * totals. Day groups are created from a transaction's local date. It listens to its own child
 * changes to raise TotalPoints changes and unsubscribes in Dispose. The add-and-remove override
 * swaps a day group for a fresh copy holding the same transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.Collections;
using AlviVel.Mobile.Models;
using AlviVel.Common.Time;
using AlviVel.Mobile.Services.Localize.Time;

namespace AlviVel.Mobile.ViewModels.Points
{
    public class PointsTransactionMonthViewModel : GroupCollection<PointsTransactionViewModel, PointsTransactionDayViewModel, LocalTime>
    {
        readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;

        public PointsTransactionMonthViewModel(Month month, ILocalisedDateTimeProvider localisedDateTimeProvider) 
            : base(new DayCollectionSortDescending())
        {
            Month = month;
            _localisedDateTimeProvider = localisedDateTimeProvider;

            ChildrenChanged += OnChildrenChanged;
        }

        public string MonthText => _localisedDateTimeProvider.Get(Month.StartOf, DateTimeViewFormat.FullNameOfMonthOrInformal);

        /// <summary>
        /// Summed over the day groups' own totals on each read.
        /// </summary>
        public int TotalPoints => this.Sum(dy => dy.TotalPoints);

        protected override PointsTransactionDayViewModel IosAddAndRemoveKludge(SortedObservableCollection<PointsTransactionDayViewModel> groups, PointsTransactionDayViewModel group, PointsTransactionViewModel item)
        {
            // The item is used only to pick the new group's day. The copy receives the old group's
            // transactions, and is then put into the sorted groups in place of the old group and
            // returned.
            var newGroup = CreateNewGroup(item);

            foreach (var transaction in group)
                newGroup.Add(transaction);

            groups.Remove(group);
            groups.Add(newGroup);
            return newGroup;
        }

        protected override PointsTransactionDayViewModel CreateNewGroup(PointsTransactionViewModel item)
        {
            // Day groups are keyed on the transaction's local date.
            return new PointsTransactionDayViewModel(new Day(item.RangeComparer.Date), _localisedDateTimeProvider);
        }

        public override IRange<LocalTime> Range => Month;

        public Month Month { get; }

        void OnChildrenChanged(object s, EventArgs e)
        {
            OnPropertyChanged(nameof(TotalPoints));
        }

        public override void Dispose()
        {
            ChildrenChanged -= OnChildrenChanged;

            base.Dispose();
        }

        public class DayCollectionSortDescending : IComparer<PointsTransactionDayViewModel>
        {
            public int Compare(PointsTransactionDayViewModel x, PointsTransactionDayViewModel y)
            {
                // Reversed comparison, so later days sort first.
                return y.Day.Date.CompareTo(x.Day.Date);
            }
        }
    }
}
