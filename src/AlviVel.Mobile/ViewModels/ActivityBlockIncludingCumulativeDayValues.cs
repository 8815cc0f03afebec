/*
 * Builds a per-day table of 144 ten-minute slots in a given time zone's local time. Each slot
 * holds that slot's resting, pottering, walking, running and playing minutes and its effort, plus
 * running totals since midnight. CreateCacheOfActivityBlocks puts the supplied activity blocks
 * into slots by their local time of day and merges blocks that share a slot. It then adds up the
 * totals slot by slot, so each entry's cumulative values include all earlier slots.
 * CreateEmptyCacheOfActivityBlocks yields the same 144 slot start times with the counts left at
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Legacy.Algorithms;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.ViewModels
{
    /// <summary>
    /// One ten-minute slot: the plain values cover this slot alone, and the Cumulative values are
    /// sums from midnight through the end of this slot.
    /// </summary>
    public class ActivityBlockIncludingCumulativeDayValues
    {
        /// <summary>
        /// Start of the slot in local time; the slot runs from this time up to, but not including,
        /// ten minutes later.
        /// </summary>
        public TimeOfDay LocalDataTime { get; set; }

        /// <summary>
        /// Slot index times ten: 0 for the midnight slot, 1430 for the 23:50 slot.
        /// </summary>
        public int TotalMinutesSinceMidnight { get; set; }

        public int CumulativeRestingMinutes { get; set; }

        public int CumulativePotteringMinutes { get; set; }

        public int CumulativeWalkingMinutes { get; set; }

        public int CumulativeRunningMinutes { get; set; }

        public int CumulativePlayingMinutes { get; set; }

        /// <summary>
        /// Running calorie total, cast to int from a double sum, so fractions from earlier slots
        /// still count toward later totals.
        /// </summary>
        public int CumulativeCalories { get; set; }

        /// <summary>
        /// Running sum of walking, playing and running minutes only; resting and pottering are not
        /// included.
        /// </summary>
        public int CumulativeTotalActivities { get; set; }


        public int RestingMinutes { get; set; }

        public int PotteringMinutes { get; set; }

        public int WalkingMinutes { get; set; }

        public int RunningMinutes { get; set; }

        public int PlayingMinutes { get; set; }

        /// <summary>
        /// Walking plus playing plus running minutes for this slot.
        /// </summary>
        public int TotalActivities { get; set; }

        /// <summary>
        /// The block's own effort when one block falls in the slot; for several blocks, the root
        /// mean square of their efforts cast to int, e.g. efforts 3 and 4 give sqrt((9 + 16) / 2) =
        /// 3.54, stored as 3.
        /// </summary>
        public int Effort { get; set; }

        /// <summary>
        /// Always returns 144 entries in time order; an empty input list gives all zeros. Blocks
        /// are matched to slots only by their local time of day after conversion with timeZoneInfo,
        /// so blocks from different dates with the same local time of day fall into the same slot.
        /// </summary>
        public static List<ActivityBlockIncludingCumulativeDayValues> CreateCacheOfActivityBlocks(IList<ActivityBlock> activityBlocks, TimeZoneInfo timeZoneInfo, CaloriesCalculator caloriesCalculator)
        {
            var cache = new List<ActivityBlockIncludingCumulativeDayValues>();

            // 24 * 60 / 10 = 144 slots.
            const int blocks = 24 * 60 / 10; // Cache the first 144 10 min blocks in the dog's local time zone

            var cumulativeRestingMinutes = 0;
            var cumulativePotteringMinutes = 0;
            var cumulativeWalkingMinutes = 0;
            var cumulativePlayingMinutes = 0;
            var cumulativeRunningMinutes = 0;
            var cumulativeTotalActivities = 0;
            // Calories stay a double across slots and are only cast to int when stored.
            double cumulativeCalories = 0;

            var localTimeOfDay = new TimeOfDay(0, 0, 0);
            for (var i = 0; i < blocks; i++)
            {
                // Exclusive end of the current slot.
                var localNextTimeOfDay = localTimeOfDay.AddMinutes(10);

                // bucket the activity blocks by how long into the 'central day' they are
                var blocksInLocalTimeSpan = activityBlocks.Where(b => b.DataTime.ToLocalTime(timeZoneInfo).TimeOfDay >= localTimeOfDay && b.DataTime.ToLocalTime(timeZoneInfo).TimeOfDay < localNextTimeOfDay).ToList();

                // default all stats to 0
                var restingMinutes = 0;
                var potteringMinutes = 0;
                var walkingMinutes = 0;
                var playingMinutes = 0;
                var runningMinutes = 0;
                var activeMinutes = 0;
                var effort = 0;
                double calories = 0;

                // A slot with no blocks matches neither case, so every value stays zero and the
                // running totals carry over unchanged.
                switch (blocksInLocalTimeSpan.Count)
                {
                    // single occurrence
                    case 1:
                        {
                            var block = blocksInLocalTimeSpan.First();
                            restingMinutes = block.AdjustedResting;
                            potteringMinutes = block.Pottering;
                            walkingMinutes = block.Walking;
                            playingMinutes = block.Playing;
                            runningMinutes = block.Running;
                            activeMinutes = walkingMinutes + playingMinutes + runningMinutes;
                            effort = block.Effort;

                            calories = caloriesCalculator.GetCalories(block.Effort);
                            break;
                        }
                    // multiple occurrences
                    case > 1:
                        // Minutes of all blocks in the slot are added together.
                        restingMinutes = blocksInLocalTimeSpan.Select(b => b.AdjustedResting).Sum();
                        potteringMinutes = blocksInLocalTimeSpan.Select(b => b.Pottering).Sum();
                        walkingMinutes = blocksInLocalTimeSpan.Sum(b => b.Walking);
                        playingMinutes = blocksInLocalTimeSpan.Sum(b => b.Playing);
                        runningMinutes = blocksInLocalTimeSpan.Sum(b => b.Running);
                        activeMinutes = walkingMinutes + playingMinutes + runningMinutes;

                        // https://en.wikipedia.org/wiki/Root_mean_square
                        // http://stackoverflow.com/questions/428358/how-can-you-calculate-a-root-mean-square-error
                        effort = (int)Math.Sqrt(blocksInLocalTimeSpan.Average(b => b.Effort * b.Effort));

                        // Calories are worked out per block from each block's own effort and then
                        // summed, not from the combined root-mean-square effort.
                        calories = blocksInLocalTimeSpan.Sum(b => caloriesCalculator.GetCalories(b.Effort));
                        break;
                }

                // update running total of values
                cumulativeRestingMinutes = cumulativeRestingMinutes + restingMinutes;
                cumulativePotteringMinutes = cumulativePotteringMinutes + potteringMinutes;
                cumulativeWalkingMinutes = cumulativeWalkingMinutes + walkingMinutes;
                cumulativePlayingMinutes = cumulativePlayingMinutes + playingMinutes;
                cumulativeRunningMinutes = cumulativeRunningMinutes + runningMinutes;
                cumulativeTotalActivities = cumulativeTotalActivities + activeMinutes;
                cumulativeCalories = cumulativeCalories + calories;

                // add to cache
                cache.Add(new ActivityBlockIncludingCumulativeDayValues
                {
                    LocalDataTime = localTimeOfDay,
                    TotalMinutesSinceMidnight = i * 10,
                    RestingMinutes = restingMinutes,
                    PotteringMinutes = potteringMinutes,
                    WalkingMinutes = walkingMinutes,
                    PlayingMinutes = playingMinutes,
                    RunningMinutes = runningMinutes,
                    TotalActivities = activeMinutes,
                    Effort = effort,
                    CumulativeRestingMinutes = cumulativeRestingMinutes,
                    CumulativePotteringMinutes = cumulativePotteringMinutes,
                    CumulativeWalkingMinutes = cumulativeWalkingMinutes,
                    CumulativePlayingMinutes = cumulativePlayingMinutes,
                    CumulativeRunningMinutes = cumulativeRunningMinutes,
                    CumulativeTotalActivities = cumulativeTotalActivities,
                    CumulativeCalories = (int)cumulativeCalories
                });

                // Moves to the next slot; the last slot starts at 23:50.
                localTimeOfDay = localNextTimeOfDay;
            }

            return cache;
        }

        /// <summary>
        /// Only LocalDataTime is set on each of the 144 entries; every other property, including
        /// TotalMinutesSinceMidnight, keeps its default of zero.
        /// </summary>
        public static List<ActivityBlockIncludingCumulativeDayValues> CreateEmptyCacheOfActivityBlocks()
        {
            var cache = new List<ActivityBlockIncludingCumulativeDayValues>();

            const int blocks = 24 * 60 / 10; // Cache the first 144 10 min blocks in the dog's local time zone

            var localTimeOfDay = new TimeOfDay(0, 0, 0);
            for (var i = 0; i < blocks; i++)
            {
                var result = new ActivityBlockIncludingCumulativeDayValues { LocalDataTime = localTimeOfDay };
                cache.Add(result);
                localTimeOfDay = localTimeOfDay.AddMinutes(10);
            }

            return cache;
        }
    }
}
