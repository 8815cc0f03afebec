/*
 * Builds random activity blocks for test data, one every Duration minutes over one day or over
 * several days. TwentyFourHoursOfActivityBlocksForDays calls TwentyFourHoursOfActivityBlocks once
 * per day, which calls GenerateActivityBlock once per time slot. Each block gets a random effort
 * and ten minutes shared among rest, walk, play and run, mostly rest. No state is shared between
 * calls, so each call returns a new list.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using System;
    using System.Collections.Generic;
    using Common.DataGeneration.Builders.Support;
    using Common.Support;
    using Common.Time;

    public static class ActivityBlockFactory
    {
        private static ActivityBlock GenerateActivityBlock(Guid dogId, UtcTime blockTime, ITimeNow timeNow)
        {
            var activityBlockBuilder = new ActivityBlockBuilder();

            // Random.Next(50) gives an effort from 0 to 49 inclusive.
            activityBlockBuilder.WithDataTime(blockTime)
                .WithEffort((byte)new Random().Next(50));

            //For each block a random amount of either rest/walk/play/run for each half
            byte rest = 0;
            byte walk = 0;
            byte play = 0;
            byte run = 0;

            // Two passes each add 5 minutes to one bucket, so rest + walk + play + run is always
            // 10, the same as Duration. For example, rolls of 3 and 8 give rest 5 and play 5.
            for (var i = 0; i < 2; ++i)
            {
                int random = new Random().Next(10);
                // Next(10) returns 0 to 9, so rest gets 7 chances in 10, and walk, play and run
                // get 1 in 10 each.
                switch (random)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        rest += 5;
                        break;

                    case 7:
                        walk += 5;
                        break;

                    case 8:
                        play += 5;
                        break;

                    case 9:
                        run += 5;
                        break;
                }
            }

            return activityBlockBuilder
                .WithRestingInMinutes(rest)
                .WithWalkingInMinutes(walk)
                .WithPlayingInMinutes(play)
                .WithRunningInMinutes(run)
                .Build();
        }

        public static List<ActivityBlock> TwentyFourHoursOfActivityBlocks(Guid dogId, UtcTime startTime, ITimeNow timeNow)
        {
            var blocks = new List<ActivityBlock>();

            // The end time is excluded, so with Duration 10 one day gives 1440 / 10 = 144 blocks,
            // starting exactly at startTime.
            for (var time = startTime; time < startTime.AddDays(1); time = time.AddMinutes(Duration))
            {
                blocks.Add(GenerateActivityBlock(dogId, time, timeNow));
            }

            return blocks;
        }

        public static List<ActivityBlock> TwentyFourHoursOfActivityBlocksForDays(Guid dogId, UtcTime startTime, int days, ITimeNow timeNow)
        {
            var blocks = new List<ActivityBlock>();

            for (var day = 0; day < days; ++day)
            {
                blocks.AddRange(TwentyFourHoursOfActivityBlocks(dogId, startTime, timeNow));
                // The start moves forward one day per pass, so days = 3 gives 432 blocks in time
                // order. If days is zero or negative, the result is an empty list.
                startTime = startTime.AddDays(1);
            }

            return blocks;
        }

        /// <summary>
        /// The number of minutes between block start times. Changing it changes the blocks per day,
        /// but not the fixed 10 minutes split inside each block.
        /// </summary>
        private const int Duration = 10;
    }
}
