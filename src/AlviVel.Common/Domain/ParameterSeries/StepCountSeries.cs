/*
 * StepCountSeries is a time series of step count occurrences and adds only a parameterless
 * constructor.
 */
using AlviVel.Common.Collections;
using AlviVel.Common.Support;

namespace AlviVel.Common.Domain.ParameterSeries
{
    public class StepCountSeries :
        TimeSeries<StepCount, Occurrence<StepCount>>
    {
        /// <summary>
        /// For TimeSeries constructor.
        /// </summary>
        public StepCountSeries()
        { }
    }
}
