/*
 * Specialises TimeSeries for ActivityBlock values stored as Occurrence entries, adding no members
 * of its own.
 */
using AlviVel.Common.Collections;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.ParameterSeries
{
    public class ActivityBlockSeries : TimeSeries<ActivityBlock, Occurrence<ActivityBlock>>
    {
    }
}
