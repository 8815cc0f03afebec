/*
 * Builds a default Steps value with a new Guid and created and modified stamps from an hour ago.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class StepsFactory
    {
        public static Steps Default => new StepsBuilder()
            .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
            .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
            .WithId(Guid.NewGuid()).Build();
    }
}
