/*
 * Adds a conversion that builds a `WeightSeries` from a sequence of weight occurrences.
 */
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;
using System.Collections.Generic;

namespace AlviVel.Common.Extensions
{
    public static class TimeSeriesExtensions
    {
        [return: NoNullReturnValue]
        public static WeightSeries ToWeightSeries([NoNullArgument] this IEnumerable<Occurrence<Weight>> occurrences) => new WeightSeries(occurrences);
    }
}
