/*
 * A time series of awarded badges under a fixed serialisation alias that can reduce itself to the
 * first award of each distinct badge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Collections;
using AlviVel.Common.Support;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.ParameterSeries
{
    [TypeQualifierAlias("BadgeSeries")]
    public class BadgeSeries : TimeSeries<Badge, Occurrence<Badge>>
    {
        public BadgeSeries()
        {
        }

        public BadgeSeries(IEnumerable<Occurrence<Badge>> occurrences)
            : base(occurrences)
        {
            if (occurrences == null)
            {
                throw new ArgumentNullException("occurrences", "[NullGuard] occurrences is null.");
            }
        }
        
        public BadgeSeries(TimeSeries<Badge, Occurrence<Badge>> occurrences)
            : base(occurrences)
        {
            if (occurrences == null)
            {
                throw new ArgumentNullException("occurrences", "[NullGuard] occurrences is null.");
            }
        }

        /// <summary>
        /// Groups entries by the badge's Id and keeps the lowest-keyed entry of each group, giving
        /// one entry per badge. Example: badge A at keys 3 and 1 and badge B at key 2 give A at 1
        /// and B at 2. The result is a new series and this one is unchanged.
        /// </summary>
        public BadgeSeries FirstTimeAwardedSet()
        {
            return new BadgeSeries(
                                SeriesData.GroupBy(entry => entry.Value.Id, (Guid key, IEnumerable<Occurrence<Badge>> g) => g.OrderBy(entry => entry.Key).First())
                            ) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.ParameterSeries.BadgeSeries AlviVel.Common.Domain.ParameterSeries.BadgeSeries::FirstTimeAwardedSet()' is null.");
        }
    }
}
