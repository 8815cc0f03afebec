/*
 * Gives a default Activity for tests, with no activity block attached.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using System;
    using Common.Domain;
    using AlviVel.Common.DataGeneration.Factories.Timestamp;
    using AlviVel.Maybe;

    public static class ActivityFactory
    {
        /// <summary>
        /// Each read builds a new Activity with a new Guid, and its created and modified timestamps
        /// both come from ByAppAnHourAgo.
        /// </summary>
        public static Activity Default => new AlviVel.Common.DataGeneration.Builders.Domain.ActivityBuilder()
            .WithId(Guid.NewGuid())
            .WithActivityBlock(Maybe<AlviVel.Common.Support.ActivityBlock>.Nothing)
            .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
            .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
            .Build();
    }
}
