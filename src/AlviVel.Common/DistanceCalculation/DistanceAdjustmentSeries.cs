/*
 * Keeps distance adjustments as a time series and finds the one in force on a local date. Entries
 * are converted into the given time zone and reduced to the last entry of each local day, and the
 * latest day up to the requested date supplies the adjustment. DistanceAdjustment.None is returned
 * when no day qualifies.
 */
using System; 
using System.Collections.Generic; 
using System.Linq;
using NullGuard;
using AlviVel.Common.Collections;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DistanceCalculation
{
    public class DistanceAdjustmentSeries
        : AlviVel.Common.Collections.TimeSeries<DistanceAdjustment, Occurrence<DistanceAdjustment>>
    {
        /// <summary>
        /// For Json deserialization
        /// </summary>
        public DistanceAdjustmentSeries()
        {
        }

        public DistanceAdjustmentSeries(IEnumerable<Occurrence<DistanceAdjustment>> adjustments) : base(adjustments)
        {
            if (adjustments == null) throw new ArgumentNullException(nameof(adjustments));
        }

        [NotNull]
        public DistanceAdjustment EffectiveOn(TimeZoneInfo timeZoneInfo, Date date)
        {
            if (timeZoneInfo == null) throw new ArgumentNullException(nameof(timeZoneInfo));
            if (date == null) throw new ArgumentNullException(nameof(date));

            // Until limits the per-day series by the requested date, and LastMaybe takes the
            // latest remaining day, if there is one.
            var lastAdjustmentForDayFoundIfOneExists = LastAdjustmentForEachDay(timeZoneInfo)
                .Until(date)
                .LastMaybe();

            if (lastAdjustmentForDayFoundIfOneExists.HasValue)
                return lastAdjustmentForDayFoundIfOneExists.Value.Value;

            return DistanceAdjustment.None;
        }

        private DaySeries<DistanceAdjustment> LastAdjustmentForEachDay(TimeZoneInfo timeZoneInfo)
        {
            // Grouping by local date rather than UTC date means an entry at 23:30 UTC falls on the
            // next day in a zone one hour ahead, and Last keeps the final entry of each group in
            // enumeration order.
            return new DaySeries<DistanceAdjustment>(
                this.Select(entry => new { Date = entry.Key.ToLocalTime(timeZoneInfo).Date, entry.Value })
                    .GroupBy(modifiedEntry => modifiedEntry.Date)
                    .Select(group => group.Last())
                    .Select(modifiedEntry => new DayEntry<DistanceAdjustment>(modifiedEntry.Date, modifiedEntry.Value)));
        }
    }
}
