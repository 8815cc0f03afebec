/*
 * A time series of food response audit occurrences, so each audit entry is held with its
 * occurrence.
 */
using System.Collections.Generic;
using AlviVel.Common.Collections;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;

namespace AlviVel.Common.FoodAudit
{
    public class FoodResponseAuditSeries : TimeSeries<FoodResponseAudit, Occurrence<FoodResponseAudit>>
    {
        /// <summary>
        /// Builds an empty series.
        /// </summary>
        public FoodResponseAuditSeries()
        {
        }

        /// <summary>
        /// Hands the given occurrences straight to the TimeSeries base.
        /// </summary>
        public FoodResponseAuditSeries(IEnumerable<Occurrence<FoodResponseAudit>> foodResponses) : base(foodResponses)
        {
        }
    }
}
