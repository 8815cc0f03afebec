/*
 * Makes DogDistanceAdjustments aggregates for tests, either holding the given adjustment
 * occurrences or holding none. Each one gets a dog id, and its created and modified timestamps
 * both come from ByAppAtNow.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using System;
    using System.Collections.Generic;
    using AlviVel.Common.DataGeneration.Factories.Timestamp;
    using AlviVel.Common.Domain;
    using AlviVel.Common.DistanceCalculation;
    using AlviVel.Common.Extensions;
    using AlviVel.Common.Support;

    public class DogDistanceAdjustmentsFactory
    {
        /// <summary>
        /// Each call uses a new random dog id, so two results never share a dog. The params array
        /// is wrapped as it is into a DistanceAdjustmentSeries.
        /// </summary>
        public static DogDistanceAdjustments WithAdjustmentsForDog(params Occurrence<DistanceAdjustment>[] adjustments)
        {
            return new DogDistanceAdjustments(
                new Common.Identification.Id<Dog>(Guid.NewGuid()),
                new DistanceAdjustmentSeries(adjustments),
                TraceableTimestampFactory.ByAppAtNow,
                TraceableTimestampFactory.ByAppAtNow);
        }

        /// <summary>
        /// Each read creates a new random dog id, so two reads of Empty refer to different dogs.
        /// </summary>
        public static DogDistanceAdjustments Empty => EmptyForDogId(Guid.NewGuid());

        /// <summary>
        /// Use this when the empty adjustments must belong to a known dog, for example one already
        /// saved in a test.
        /// </summary>
        public static DogDistanceAdjustments EmptyForDogId(Guid dogId)
        {
            return new DogDistanceAdjustments(
                dogId.ToId<Dog>(),
                new DistanceAdjustmentSeries(new List<Occurrence<DistanceAdjustment>>()),
                TraceableTimestampFactory.ByAppAtNow,
                TraceableTimestampFactory.ByAppAtNow);
        }
    }
}
