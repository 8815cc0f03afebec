/*
 * Totals steps from cumulative step-counter readings within a UTC window. Readings are kept sorted
 * by time and filtered to a half-open window. The total is the last reading minus the first,
 * corrected at each point where the counter goes backwards. A drop is treated as a reset, and the
 * pre-reset count is added back unless the new value exceeds an hourly ceiling, in which case the
 * drop is simply cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Activity.AppService.DataTransfer.StepBlocks
{
    public sealed class StepBlockSequence
    {
        /// <summary>
        /// A reading above this after a drop is taken as not being a fresh count from zero.
        /// </summary>
        private const int MaximumPossibleStepsPerHour = 90000;
        private const int MaximumPossibleStepsPerDay = 2160000;
        /// <summary>
        /// 86,400 seconds, compared against the gap between two resets.
        /// </summary>
        private const int MaxSecondsPerDay = 24 * 60 * 60;

        private readonly IEnumerable<StepCount> _stepCount;
        
        /// <summary>
        /// OrderBy is deferred, so the source is re-enumerated and re-sorted on every query; null
        /// readings sort first and are later filtered out.
        /// </summary>
        public StepBlockSequence(IEnumerable<StepCount> stepCount) => 
            _stepCount = stepCount.OrderBy(sb => sb?.DataTime);

        public int TotalStepsForDateAndFirstOfNextDate(Date from, TimeZoneInfo tz)
        {
            var fromUtc = from.UtcTimeStartOfDay(tz);
            var endOfDayDateUtc = from.UtcTimeEndOfDay(tz);
            var listOfStepBlocks = GetStepBlocksFor(fromUtc, endOfDayDateUtc);
            // Including the first reading within an hour after the day ends lets the
            // last-minus-first difference cover steps counted up to that reading, since the window
            // itself is end-exclusive.
            var firstStepBlockInNextDay = GetStepBlocksFor(endOfDayDateUtc, endOfDayDateUtc.AddHours(1)).FirstOrDefault();
            if (firstStepBlockInNextDay != null) listOfStepBlocks.Add(firstStepBlockInNextDay);

            return GetStepsForStepBlocks(listOfStepBlocks);
        }

        internal int TotalStepsFor(UtcTime from, UtcTime to) =>
           GetStepsForStepBlocks(GetStepBlocksFor(from, to));

        private int GetStepsForStepBlocks(ICollection<StepCount> stepCount)
        {
            // With no readings the total is 0, and a single reading also yields 0, since its
            // difference and pair sum are both empty.
            if (!stepCount.Any()) return 0;
            var totalStepsWithoutABreak = stepCount.Last().CumulativeStepCount - stepCount.First().CumulativeStepCount;
 
            Maybe<StepCount> maybeLastResetQuantity = Maybe<StepCount>.Nothing;
            // The lambda updates maybeLastResetQuantity as Sum enumerates, so pairs must be
            // processed in time order and each call starts with no earlier reset.
            var totalStepsWithBreaks = stepCount
                .Take(stepCount.Count - 1)
                .Zip(stepCount.Skip(1), (first, second) =>
                {
                    // A rise needs no correction because totalStepsWithoutABreak already covers
                    // it.
                    if (first.CumulativeStepCount <= second.CumulativeStepCount)
                        return 0;

                    // For example, 200000 then 150000 returns 50000, which cancels the drop so the
                    // net total ignores it.
                    if (second.CumulativeStepCount > MaximumPossibleStepsPerHour)
                    {
                        return first.CumulativeStepCount - second.CumulativeStepCount;
                    }

                    // For example, readings 100, 300, 50, 120 give 20 from the ends plus 300 here,
                    // which totals 320, as if the counter restarted from zero.
                    var res = GetResetBasedOnPreviousReset(maybeLastResetQuantity, first);
                    // This reading is recorded only after it has been used, so the next reset
                    // compares against this one.
                    maybeLastResetQuantity = first.ToMaybe();

                    return res;

                }).Sum();

            return totalStepsWithoutABreak + totalStepsWithBreaks;
        }

        private static int GetResetBasedOnPreviousReset(Maybe<StepCount> maybeLastResetQuantity, StepCount first)
        {
            if (!maybeLastResetQuantity.HasValue)
                return first.CumulativeStepCount;

            var lastResetQuantity = maybeLastResetQuantity.Value;
            // For example, a previous reset at 300 and this one at 500, more than 86,400 seconds
            // later, returns 200 instead of 500.
            var currentResetQuantity = first.CumulativeStepCount - lastResetQuantity.CumulativeStepCount;
            // Takes the time between the two readings' seconds since epoch and compares it with a
            // day's seconds.
            var overCalculatedStepsForDay = first.SecondsSinceEpoch - lastResetQuantity.SecondsSinceEpoch > MaxSecondsPerDay &&
                                                      currentResetQuantity > 0;
            if (overCalculatedStepsForDay) // Tried to reset again the day before. Use current value as reset point
            {
                return currentResetQuantity;
            }

            return first.CumulativeStepCount;
        }

        private IList<StepCount> GetStepBlocksFor(UtcTime from, UtcTime to)
        {
            // Null readings fail both lifted comparisons and are dropped, and the end bound is
            // exclusive.
            return _stepCount.Where(sb => sb?.DataTime >= from && sb?.DataTime < to).ToList();
        }
    }
}
