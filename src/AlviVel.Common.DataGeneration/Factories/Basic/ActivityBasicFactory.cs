/*
 * Supplies a ready-made ActivityBasic for tests, assembled through ActivityBasicBuilder.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class ActivityBasicFactory
    {
        /// <summary>
        /// Each read builds a new instance with a fresh Guid. The activity block is
        /// ActivityBlockFactory.Zero wrapped as a present Maybe, and Created and Modified each come
        /// from their own read of ByAppAtNow.
        /// </summary>
        public static ActivityBasic Default => new ActivityBasicBuilder()
            .WithActivityBlock(ActivityBlockFactory.Zero.ToMaybe())
            .WithCreated(TraceableTimestampFactory.ByAppAtNow)
            .WithId(System.Guid.NewGuid())
            .WithModified(TraceableTimestampFactory.ByAppAtNow)
            .Build();
    }
}
