/*
 * A time series of BadgeInProgress occurrences, registered under a fixed type alias for
 * serialisation, that adds only constructors to its base.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Collections;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.ParameterSeries
{
    [TypeQualifierAlias("BadgeInProgressSeries")]
    public class BadgeInProgressSeries : TimeSeries<BadgeInProgress, Occurrence<BadgeInProgress>>
    {
        public BadgeInProgressSeries()
        {
        }

        public BadgeInProgressSeries(TimeSeries<BadgeInProgress, Occurrence<BadgeInProgress>> occurrences)
            : base(occurrences)
        {
            // This check runs after the base constructor has already received occurrences.
            if (occurrences == null)
            {
                throw new ArgumentNullException("occurrences", "[NullGuard] occurrences is null.");
            }
        }
    }
}
