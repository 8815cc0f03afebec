/*
 * Supplies StepsBasic.Zero, a step record whose count is present, wrapped with ToMaybe, and taken
 * from StepCountFactory.Zero. Each read gets a new Id and fresh app timestamps.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class StepsBasicFactory
    {
        public static StepsBasic Zero =>
            new StepsBasicBuilder()
                .WithStepCount(StepCountFactory.Zero.ToMaybe())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithId(Guid.NewGuid())
                .Build();
    }
}
