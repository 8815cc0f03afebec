/*
 * A day group of points transactions, kept in newest-first order by award time, whose range is its
 * Day. Its points total is worked out on each read and is announced as changed whenever the
 * group's children change. Dispose unsubscribes from that event before the base dispose.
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
    public class PointsTransactionDayViewModel : ItemCollection<PointsTransactionViewModel, LocalTime>
    {
        readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;

        public PointsTransactionDayViewModel(Day day, ILocalisedDateTimeProvider localisedDateTimeProvider) 
            : base(new ItemCollectionSortDescending())
        {
            _localisedDateTimeProvider = localisedDateTimeProvider;

            Day = day;

            ChildrenChanged += OnChildrenChanged;
        }

        public string DayText => _localisedDateTimeProvider.Get(Day.Date, DateTimeViewFormat.NiceDateOrInformal);

        /// <summary>
        /// Summed on every read rather than cached, so it always matches the current children.
        /// </summary>
        public int TotalPoints => this.Sum(it => it.Points);

        public override IRange<LocalTime> Range => Day;

        public Day Day { get; }

        void OnChildrenChanged(object s, EventArgs e)
        {
            OnPropertyChanged(nameof(TotalPoints));
        }

        public override void Dispose()
        {
            ChildrenChanged -= OnChildrenChanged;

            base.Dispose();
        }

        public class ItemCollectionSortDescending : IComparer<PointsTransactionViewModel>
        {
            public int Compare(PointsTransactionViewModel x, PointsTransactionViewModel y)
            {
                // Comparing y to x reverses the natural order, so later award times come first.
                return y.AwardTime.CompareTo(x.AwardTime);
            }
        }
    }
}
