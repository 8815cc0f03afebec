/*
 * Builds step count blocks for tests, either singly or as a series spaced at a fixed number of
 * hours with rising cumulative counts. Every block starts from CreateBuilder, which sets only the
 * data time; the series methods then add the cumulative count and seconds since epoch.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.DataGeneration.Builders.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class StepBlockFactory
    {
        /// <summary>
        /// Sets only the data time on the block.
        /// </summary>
        public static StepCount StepBlockForDogIdAtTime(UtcTime dataTime)
        {
            var now = UtcTimeFactory.Now;
            return CreateBuilder(dataTime).Build();
        }

        /// <summary>
        /// Applies the data time, seconds since epoch and cumulative count to the block.
        /// </summary>
        public static StepCount StepBlockForStepCount(
            UtcTime dataTime, ITraceableTimestamp modified, int stepCount, int secondsSinceEpoch) =>
                CreateBuilder(dataTime).WithSecondsSinceEpoch(secondsSinceEpoch).WithCumulativeStepCount(stepCount)
                    .Build();

        public static IList<StepCount> StepBlocksOnTheHour(
            Guid dogId, UtcTime dataTime, int hours, int stepCount, bool hasSecondsSinceEpoch = true)
        {
            return StepBlocksEvery(dogId, dataTime, 1.0, hours, stepCount, hasSecondsSinceEpoch);
        }

        /// <summary>
        /// The every argument must be positive, or offset never reaches forTotalHours and the loop
        /// never ends.
        /// </summary>
        public static IList<StepCount> StepBlocksEvery(
            Guid dogId, UtcTime dataTime, double every, double forTotalHours, int stepCount,
            bool hasSecondsSinceEpoch = true)
        {
            var blocks = new List<StepCount>();

            var cumulativeStepCount = 0;
            var secondsSinceEpoch = 0;

            var modified = TraceableTimestampFactory.ByAppAtNow;

            // With every 0.5, forTotalHours 2 and stepCount 100, the offsets are 0, 0.5, 1 and
            // 1.5. That yields four blocks with cumulative counts 0, 50, 100 and 150.
            for (var offset = 0.0; offset < forTotalHours; offset += every)
            {
                var stepBlock = StepBlockForStepCount(dataTime.AddHours(offset), modified, cumulativeStepCount,
                    secondsSinceEpoch);

                blocks.Add(stepBlock);

                // The count is added after the block is stored, so the first block always has
                // zero. The cast truncates, so stepCount 3 with every 0.5 adds 1 per block.
                cumulativeStepCount += (int) (stepCount * every);
                // Each block adds 3600 regardless of every, giving 0, 3600, 7200 and so on. When
                // hasSecondsSinceEpoch is false, every block gets 0.
                secondsSinceEpoch = hasSecondsSinceEpoch ? secondsSinceEpoch + 3600 : 0;
            }

            return blocks;
        }

        /// <summary>
        /// Each read returns a new builder dated an hour ago, with zero steps and zero seconds.
        /// </summary>
        public static StepCountBuilder PrepopulatedBuilder =>
            new StepCountBuilder()
                .WithDataTime(UtcTimeFactory.AnHourAgo)
                .WithCumulativeStepCount(0)
                .WithSecondsSinceEpoch(0);

        static StepCountBuilder CreateBuilder(UtcTime dataTime)
        {
            return new StepCountBuilder().WithDataTime(dataTime);
        }
    }
}
