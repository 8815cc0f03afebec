/*
 * Supplies a default ActivityGoalBasic with a new random Id, created and modified timestamps from
 * TraceableTimestampFactory.ByAppAnHourAgo, and an overridden value of 99.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class ActivityGoalBasicFactory
    {
        /// <summary>
        /// Being an expression-bodied property, each read runs the builder again and returns a new
        /// object with a different Id.
        /// </summary>
        public static ActivityGoalBasic Default => 
            new ActivityGoalBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithOverridden(99)
                .Build();
    }
}
