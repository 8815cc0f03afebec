/*
 * WeightSeries is a time series of weight occurrences. It has constructors for empty, copied or
 * supplied data, and can be reduced to one weight per local calendar day.
 */
using AlviVel.Common.Collections;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Domain.ParameterSeries
{
    public class WeightSeries :
        TimeSeries<Weight, Occurrence<Weight>>
    {
        /// <summary>
        /// For TimeSeries constructor.
        /// </summary>
        public WeightSeries()
        { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public WeightSeries(WeightSeries series) : base(series)
        {
            if (series == null)
            {
                throw new ArgumentNullException(nameof(series), "[NullGuard] series is null.");
            }
        }

        /// <summary>
        /// For TimeSeries constructor.
        /// </summary>
        public WeightSeries(IEnumerable<Occurrence<Weight>> occurrences) : base(occurrences)
        {
            if (occurrences == null)
            {
                throw new ArgumentNullException(nameof(occurrences), "[NullGuard] occurrences is null.");
            }
        }

        /// <summary>
        /// Each entry's Key is converted to local time in the given zone and cut to its date, and
        /// within a date the entry enumerated last is kept. Choosing another zone can move an entry
        /// onto a neighbouring date and change which weight survives. Dates with no entries get no
        /// DayEntry.
        /// </summary>
        public DaySeries<Weight> LastWeightInEachDay(TimeZoneInfo timeZoneInfo)
        {
            if (timeZoneInfo == null)
            {
                throw new ArgumentNullException(nameof(timeZoneInfo), "[NullGuard] timeZoneInfo is null.");
            }

            return new DaySeries<Weight>(
                    this.Select(entry => new { Date = entry.Key.ToLocalTime(timeZoneInfo).Date, entry.Value }).GroupBy(modifiedEntry => modifiedEntry.Date).Select(group => group.Last())
                        .Select(modifiedEntry => new DayEntry<Weight>(modifiedEntry.Date, modifiedEntry.Value)))
                ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.DaySeries`1<AlviVel.Common.UnitOfMeasure.Weight> AlviVel.Common.Domain.ParameterSeries.WeightSeries::LastWeightInEachDay(System.TimeZoneInfo)' is null.");
        }
    }
}
