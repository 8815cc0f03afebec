/*
 * Rolls per-block dog activity records up into daily summaries, and daily summaries up into
 * monthly summaries. BlocksToDays finds the earliest and latest block time and walks each local
 * calendar day between them in the given time zone. For each day it passes the blocks inside that
 * day's UTC window to CreateDay, which sets goals through UpdateDay and accumulates minutes,
 * calories and effort through AddToDay. DaysToMonths walks calendar months from the month holding
 * the earliest day to the latest, and CreateMonth counts blocks and goals met. Update times fall
 * back to the injected clock, and loop failures are logged as fatal and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Algorithms;
using AlviVel.Common.Legacy.Algorithms.Exercise;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Activity
{
    public class ActivityAggregator
    {
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;

        public ActivityAggregator(ITimeNow timeNow, ILogger logger)
        {
            _timeNow = timeNow;
            _logger = logger;
        }

        public async Task<List<ActivityMonth>> DaysToMonths(Dog dog, List<ActivityDay> days, UtcTime updateTime = null)
        {
            var months = new List<ActivityMonth>();

            if (days == null || !days.Any())
                return months;

            try
            {
                await Task.Run(() =>
                               {
                                   // The emptiness check above guarantees at least one day, so the
                                   // first element after sorting exists.
                                   var minDay = days.OrderBy(b => b.Date).FirstOrDefault().Date;
                                   // Starting at the first of the month makes each window cover a
                                   // whole month, e.g. an earliest day of 14 March gives a first
                                   // window of 1 March up to 1 April; the loop ends after the
                                   // month containing the latest day.
                                   var startDate = minDay.StartOfMonth();
                                   var endDate = days.OrderByDescending(b => b.Date).FirstOrDefault().Date;
                                   while (startDate <= endDate)
                                   {
                                       // Months inside the range with no days still yield an
                                       // ActivityMonth, with zero counts.
                                       var month = CreateMonth(dog, startDate, days.Where(b =>  b.Date >= startDate && b.Date < startDate.AddMonths(1)).ToList(), updateTime);
                                       months.Add(month);
                                       startDate = startDate.AddMonths(1);
                                   }
                               });
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Fatal(this, LogData.Create(e, dog, days)));
                throw;
            }

            return months;
        }

        public async Task<List<ActivityDay>> BlocksToDays(Dog dog, List<ActivityBlock> activityBlocks, TimeZoneInfo timeZoneInfo, UtcTime updateTimeUtc = null)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (activityBlocks == null) throw new ArgumentNullException(nameof(activityBlocks));
            if (timeZoneInfo == null) throw new ArgumentNullException(nameof(timeZoneInfo));

            if (!activityBlocks.Any())
                return new List<ActivityDay>();

            // Sorted descending, so Last() is the earliest block time and First() the latest.
            var dateTimesOfBlocksDesc = activityBlocks.Select(ab => ab.DataTime).OrderByDescending(dt => dt).ToList();

            return await BlocksToDays(dog, activityBlocks, dateTimesOfBlocksDesc.Last(), dateTimesOfBlocksDesc.First(), timeZoneInfo, updateTimeUtc);
        }

        private async Task<List<ActivityDay>> BlocksToDays(Dog dog, List<ActivityBlock> activity, UtcTime startUtcTime, UtcTime endUtcTime, TimeZoneInfo timeZoneInfo, UtcTime updateTimeUtc = null)
        {
            var activityDays = new List<ActivityDay>();
            if (activity == null || !activity.Any())
                return activityDays;

            try
            {
                await Task.Run(() =>
                               {

                                   // Days are counted in the dog's local calendar, not in UTC, so
                                   // the range is taken from local dates.
                                   var currentDate = startUtcTime.ToLocalTime(timeZoneInfo).Date;
                                   var endDate = endUtcTime.ToLocalTime(timeZoneInfo).Date;
                                   while (currentDate <= endDate)
                                   {
                                       var startTime = currentDate.LocalTimeStartOfDay(timeZoneInfo).UtcTime;
                                       // Ending at the next local midnight, rather than adding a
                                       // fixed 24 hours, keeps a day whose length changes with
                                       // daylight saving aligned to local days.
                                       var endTime = currentDate.AddDays(1).LocalTimeStartOfDay(timeZoneInfo).UtcTime;
                                       // The window is half-open, so a block stamped exactly at
                                       // midnight belongs only to the following day; days with no
                                       // blocks still produce an ActivityDay with zero totals.
                                       var blocks = activity.Where(b => b.DataTime >= startTime && b.DataTime < endTime).ToList();
                                       var day = CreateDay(dog, currentDate, blocks, updateTimeUtc);
                                       activityDays.Add(day);
                                       currentDate = currentDate.AddDays(1);
                                   }
                               });
            }
            catch (Exception e)
            {
                // Logs the days built before the failure, not the input blocks.
                _logger.Log(LogEntry.Fatal(this, LogData.Create(e, dog, activityDays)));
                throw;
            }

            return activityDays;
        }

        public ActivityDay CreateDay(Dog dog, AlviVel.Common.Time.Date date, IList<ActivityBlock> blocks, UtcTime updateTime = null)
        {
            var calc = new CaloriesCalculator(date, dog);
            var day = new ActivityDay { DogId = dog.Id, Date = date, TotalCalories = 0, TotalDistance = 0.0 };

            day = UpdateDay(dog, day, date);

            day = AddToDay(day, blocks, calc, updateTime);
            return day;
        }

        public ActivityDay UpdateDay(Dog dog, ActivityDay day, AlviVel.Common.Time.Date date)
        {
            var guideline = ExerciseGuidelines.GetGuideline(dog, date);
            day.RecommendedGoal = guideline.Guideline;
            // A positive override wins; zero or a negative value falls back to the recommended
            // goal.
            day.UserGoal = dog.OverridenGoal > 0 ? dog.OverridenGoal : day.RecommendedGoal;
            day.WeightKg = dog.Weight;
            return day;
        }

        /// <summary>
        /// Adds onto the day's existing totals rather than replacing them, so it can be called
        /// again with further blocks; calories restart from the stored, already rounded
        /// TotalCalories.
        /// </summary>
        public ActivityDay AddToDay(ActivityDay day, IEnumerable<ActivityBlock> blocks, CaloriesCalculator calc, UtcTime updateTime)
        {
            double totalCalories = day.TotalCalories;

            foreach (var block in blocks)
            {
                day.TotalPlayMinutes += block.Playing;
                day.TotalPotteringMinutes += block.Pottering;
                // Rest uses the block's AdjustedResting value, not a raw resting figure.
                day.TotalRestMinutes += block.AdjustedResting;
                day.TotalRunMinutes += block.Running;
                day.TotalWalkMinutes += block.Walking;

                totalCalories += calc.GetCalories(block.Effort);
                day.SumOfBlockEffortSquares += block.Effort * block.Effort;
                day.Blocks++;
                if (day.EarliestDataTime == null || block.DataTime < day.EarliestDataTime)
                {
                    day.EarliestDataTime = block.DataTime;
                }
                if (day.LatestDataTime == null || block.DataTime > day.LatestDataTime)
                {
                    day.LatestDataTime = block.DataTime;
                }
            }

            day.TotalCalories = (int)Math.Round(totalCalories, 0);

            if (day.Blocks > 0)
            {
                // Aggregated effort is the root mean square of block efforts, e.g. efforts 3 and 5
                // give squares 9 + 25 = 34, divided by 2 blocks is 17, and the square root rounds
                // to 4.12.
                day.AggregatedEffort = Math.Round(Math.Sqrt((day.SumOfBlockEffortSquares / day.Blocks)), 2);
            }
            else
            {
                // With no blocks the average is skipped, which avoids dividing by zero.
                day.AggregatedEffort = 0;
            }

            day.UpdateTime = updateTime ?? _timeNow.UtcNow;

            return day;
        }

        public ActivityDay ResetDay(ActivityDay day, UtcTime updateTime)
        {
            // Clears every accumulated total, count and data time, but leaves DogId, Date, goals
            // and weight, so AddToDay can rebuild the day from scratch.
            var emptyDay = day;
            emptyDay.TotalPlayMinutes = 0;
            emptyDay.TotalPotteringMinutes = 0;
            emptyDay.TotalRestMinutes = 0;
            emptyDay.TotalRunMinutes = 0;
            emptyDay.TotalWalkMinutes = 0;
            emptyDay.SumOfBlockEffortSquares = 0;
            emptyDay.Blocks = 0;
            emptyDay.EarliestDataTime = null;
            emptyDay.LatestDataTime = null;
            emptyDay.TotalCalories = 0;
            emptyDay.AggregatedEffort = 0;
            emptyDay.UpdateTime = updateTime ?? _timeNow.UtcNow;
            return emptyDay;
        }

        private ActivityMonth CreateMonth(Dog dog, AlviVel.Common.Time.Date startDate, List<ActivityDay> days, UtcTime updateTime = null)
        {
            // Goal counts come from each day's achievement flags, one per day whose flag is set.
            var month = new ActivityMonth()
            {
                DogId = dog.Id,
                Date = startDate,
                Blocks = days.Sum(e => e.Blocks),
                UserGoalsMet = days.Sum(e => e.UserGoalAchieved ? 1 : 0),
                RecommendedGoalsMet = days.Sum(e => e.RecommendedGoalAchieved ? 1 : 0),
                UpdateTime = updateTime ?? _timeNow.UtcNow
            };
            return month;
        }
    }
}
