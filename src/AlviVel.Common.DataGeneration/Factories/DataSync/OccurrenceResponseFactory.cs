/*
 * Provides OccurrenceResponse test values, either with two weight occurrences or with none.
 */
using System.Collections.Generic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    public class OccurrenceResponseFactory
    {
        /// <summary>
        /// Holds ten and then eleven kilos, each stamped by its own read of UtcTimeFactory.Now.
        /// </summary>
        public static OccurrenceResponse<Weight> TwoWeights => new OccurrenceResponse<Weight>(new[]
        {
            new Occurrence<Weight>(UtcTimeFactory.Now, WeightFactory.TenKilos),
            new Occurrence<Weight>(UtcTimeFactory.Now, WeightFactory.ElevenKilos)
        });
        
        /// <summary>
        /// Backed by a new empty list on each call, for any occurrence type T.
        /// </summary>
        public static OccurrenceResponse<T> Empty<T>() => new OccurrenceResponse<T>(new List<Occurrence<T>>());
    }
}
