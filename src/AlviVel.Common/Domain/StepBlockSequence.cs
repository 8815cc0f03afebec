using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using JetBrains.Annotations;

namespace AlviVel.Common.Domain {

    /// <summary>
    /// Represents a sequence of step count objects in time order.
    /// Each block of steps starts at point 0 and accumulates until it resets to point 0
    /// This means that the total steps in a block is the difference between the last point and first point in a block
    /// </summary>
    public sealed class StepBlockSequence
    {
        private readonly IEnumerable<StepCount> _stepCount;

        public StepBlockSequence([NotNull] IEnumerable<StepCount> stepCount)
        {
            if (stepCount == null)
                throw new ArgumentNullException(nameof(stepCount));

            // Ordering is deferred and runs again on each query; null entries sort first by their
            // null time and are skipped by the filters.
            _stepCount = stepCount.OrderBy(sb => sb?.DataTime);
        }

        /// <summary>
        /// A counter drop that lands above this many steps is taken as a partial reset, not a
        /// restart from zero.
        /// </summary>
        private const int MaximumPossibleStepsPerHour = 90000;

        /// <summary>
        /// The step count from the first entry on or after the date start up to the first entry within an hour after the date end
        /// </summary>
        /// <returns>The total steps for date.</returns>
        /// <param name="from">From date.</param>
        /// <param name="tz">Tz Timezone.</param>
       
        public int TotalStepsForDateAndFirstOfNextDate([NotNull] Date from, [NotNull] TimeZoneInfo tz)
        {
            if(from == null)
                throw new ArgumentNullException(nameof(from));
            if(tz == null)
                throw new ArgumentNullException(nameof(tz));

            UtcTime beginningOfDate = from.UtcTimeStartOfDay(tz);
            UtcTime endOfDate = from.UtcTimeEndOfDay(tz);

            IList<StepCount> stepCountBlocks = GetStepBlocksFor(beginningOfDate, endOfDate);

            // The first reading in the hour after the day closes the last block of the day, so
            // steps up to midnight are counted.
            StepCount firstDocOfNext = GetStepBlocksFor(endOfDate, endOfDate.AddHours(1)).FirstOrDefault();

            if (firstDocOfNext != null) {
                stepCountBlocks.Add(firstDocOfNext);
            }

            return GetStepsForStepBlocks(stepCountBlocks);
        }

        public int TotalSteps()
        {
            return GetStepsForStepBlocks(_stepCount.Where(sb => sb != null).ToList());
        }

        internal int TotalStepsFor(UtcTime from, UtcTime to)
        {   
            return GetStepsForStepBlocks(GetStepBlocksFor(from, to));
        }

        private static int GetStepsForStepBlocks([NotNull] ICollection<StepCount> stepCount) {
            
            if (!stepCount.Any()) {
                return 0;
            }

            // At each drop, a reading falling to 90000 or below counts the whole previous value as
            // finished; above it, only the difference counts. For example, 5000 then 200 adds
            // 5000, while 200000 then 100000 adds 100000.
            int stepsFromNewBlocks =
                stepCount.Zip(stepCount.Skip(1),
                    (first, second) =>
                        first.CumulativeStepCount > second.CumulativeStepCount
                            ? second.CumulativeStepCount > MaximumPossibleStepsPerHour
                                ? first.CumulativeStepCount - second.CumulativeStepCount
                                : first.CumulativeStepCount
                            : 0).Sum();

                
            // Last minus first covers a run with no resets; for 100, 400, 900 it gives 800. Across
            // a reset this part may be negative and is offset by the drop totals.
            int stepsInLastBlock = stepCount.Last ().CumulativeStepCount - stepCount.First ().CumulativeStepCount;

            return stepsInLastBlock + stepsFromNewBlocks;
        }

        private IList<StepCount> GetStepBlocksFor(UtcTime from, UtcTime to)
        {
            // The end is exclusive, so a reading exactly at the day end belongs only to the
            // next-hour window.
            return _stepCount?.Where(sb => sb?.DataTime >= from && sb?.DataTime < to).ToList();
        }
    }
}
