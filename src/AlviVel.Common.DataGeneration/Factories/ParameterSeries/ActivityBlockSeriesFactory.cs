/*
 * Generates random ActivityBlock series for tests: TwentyFourHoursOfActivityBlocks fills one day
 * with a block every ten minutes, each block's minutes drawn by GenerateActivityBlock, and the
 * multi-day method appends one such day per requested day. Values come from unseeded Random, so
 * each run differs.
 */
using System;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.DataGeneration.Builders.Support;

namespace AlviVel.Common.DataGeneration.Factories.ParameterSeries
{
    public class ActivityBlockSeriesFactory
    {
        /// <summary>
        /// Each block totals ten minutes, matching the block spacing: two draws of 0-9 each add
        /// five minutes, seven outcomes in ten going to resting and one each to walking, playing
        /// and running; effort is 0-49.
        /// </summary>
        private static ActivityBlock GenerateActivityBlock(Guid dogId, UtcTime blockTime, ITimeNow timeNow)
        {
            var builder = new ActivityBlockBuilder()
                .WithDataTime(blockTime)
                .WithEffort((byte) new Random().Next(50));

            // Bytes are enough here, since two draws of five minutes keep every count at 10 or
            // below.
            byte restingInMinutes = 0;
            byte walkingInMinutes = 0;
            byte playingInMinutes = 0;
            byte runningInMinutes = 0;

            for (int i = 0; i < 2; ++i)
            {
                var activity = new Random().Next(10);

                switch (activity)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        restingInMinutes += 5;
                        break;
                    case 7:
                        walkingInMinutes += 5;
                        break;
                    
                    case 8:
                        playingInMinutes += 5;
                        break;

                    case 9:
                        runningInMinutes += 5;
                        break;
                }
            }
            return builder
                .WithRestingInMinutes(restingInMinutes)
                .WithWalkingInMinutes(walkingInMinutes)
                .WithPlayingInMinutes(playingInMinutes)
                .WithRunningInMinutes(runningInMinutes)
                .Build();                
        }
        
        public static ActivityBlockSeries TwentyFourHoursOfActivityBlocks(Guid dogId, UtcTime startTime, ITimeNow timeNow)
        {
            ActivityBlockSeries series = new ActivityBlockSeries();
            // The end is exclusive, so one day gives 24 * 6 = 144 blocks, the last starting 23
            // hours 50 minutes after startTime.
            for (UtcTime blockTime = startTime; blockTime < startTime.AddDays(1); blockTime = blockTime.AddMinutes(10))
            {
                series.Add(new Occurrence<ActivityBlock>(blockTime, GenerateActivityBlock(dogId, blockTime, timeNow)));
            }
            
            return series;
        }

        public static ActivityBlockSeries TwentyFourHoursOfActivityBlocksForDays(Guid dogId, UtcTime startTime,
            int days, ITimeNow timeNow)
        {
            ActivityBlockSeries series = new ActivityBlockSeries();

            // Each pass appends a full day and then moves startTime on by a day; a days value of
            // zero or less leaves the series empty.
            for (int i = 0; i < days; ++i)
            {
                series.AddRange(TwentyFourHoursOfActivityBlocks(dogId, startTime, timeNow));
                startTime = startTime.AddDays(1);
            }

            return series;
        }
    }
}
