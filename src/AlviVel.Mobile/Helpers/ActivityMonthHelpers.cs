using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Utilities;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Helpers
{
    public class ActivityMonthHelpers : IActivityMonthHelpers
    {
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;
        private readonly ITimeZoneProvider _timeZoneProvider;

        public ActivityMonthHelpers(ITimeNow timeNow, ILogger logger, ITimeZoneProvider timeZoneProvider)
        {
            _timeNow = timeNow;
            _logger = logger;
            _timeZoneProvider = timeZoneProvider;
        }

        public ActivityMonth IncreamentGoalsMetIfCombinedActivenessExceedsGoals(ActivityMonth month, ActivityDay first, ActivityDay second)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(IncreamentGoalsMetIfCombinedActivenessExceedsGoals)} for: ", month, first, second)));

            if (month == null)
            {
                return null;
            }

            // Once the first day already met the user goal, it is not counted again, which avoids
            // incrementing the month twice for the same day.
            if (first == null || second == null || first.UserGoalAchieved)
            {                
                return month;
            }
            
            if (first.Date != second.Date)
            {
                return month;
            }
            

            // Both goals are compared against the combined activeness of the two readings using
            // the first day's goal values.
            if(first.Activeness + second.Activeness >= first.UserGoal)
            {
                month.UserGoalsMet += 1;
            }

            if (first.Activeness + second.Activeness >= first.RecommendedGoal)
            {
                month.RecommendedGoalsMet += 1;
            }
            
            _logger.Log(LogEntry.Debug(this, LogData.Create("IncreamentGoalsMetIfCombinedActivenessExceedsGoals result month", month)));

            return month;
        }
        
        public async Task<IEnumerable<ActivityMonth>> InsertMissingActivityMonths(Dog dog, IEnumerable<ActivityMonth> activityMonths, Date dateFrom = null, Date dateUntil = null)
        {
            return await Task.Run(() =>
            {
                List<ActivityMonth> result = new List<ActivityMonth>();

                try
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("InsertMissingActivityMonths starting for months", activityMonths)));

                    // create an empty set of dates between the two dates provided and insert missing (database may return nothing, if no days between exist and project one or more empty months
                    Date now = _timeNow.DateNow(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));
                    Date beginningOfMonth = now.StartOfMonth();

                    // Null, undefined and the platform minimum date all mean "no start given", and
                    // each falls back to the earliest stored month, or to the start of the current month when none are stored.
                    dateFrom = dateFrom == null || dateFrom.IsUndefined || dateFrom == PlatformTimes.CSharpUtcTimeMinDate ? (activityMonths.Any() ? activityMonths.Select(e => e.Date).Min() : beginningOfMonth) : dateFrom;

                    // makes sure a nonfailing default is provided to insert months
                    // in the case that there are no readings for the dog
                    if (!activityMonths.Any())
                    {
                        // the user's first day of readings is in the current month, do not project any empty months onto them
                        if (dateFrom.StartOfMonth() == now.StartOfMonth())
                        {
                            result.Add(ActivityMonth.CreateEmpty(dog, beginningOfMonth, _timeNow));
                        }
                        else
                        {
                            Date truncatedFrom = dateFrom.StartOfMonth();

                            // generate the difference in months between the current date and the dogfile created Date date (projecting empty months for dogfiles with no other data)
                            IEnumerable<Date> monthDifferenceInDates = Enumerable.Range(0, truncatedFrom.MonthDifference(beginningOfMonth.AddMonths(1))).Select(i => truncatedFrom.AddMonths(i));

                            List<ActivityMonth> results = new List<ActivityMonth>();
                            results.AddRange(monthDifferenceInDates.Select(date => ActivityMonth.CreateEmpty(dog, date, _timeNow)));

                            result = results;
                        }
                    }
                    else
                    {
                        // this a 'catch all' to project the first day of the activity months from the day we have zero activities
                        // if a minimum date is provided, activity months are inserted from that date, otherwise from the earliest activity month
                        dateFrom = dateFrom != null ? dateFrom.StartOfMonth() : activityMonths.Select(e => e.Date).Min();

                        dateUntil = dateUntil != null ? dateUntil.StartOfMonth() : beginningOfMonth;

                        // When the latest stored month is before the end month, one month is added
                        // so that the end month itself is included in the exclusive range.
                        if (activityMonths.Max(ad => ad.Date) < dateUntil)
                        {
                            dateUntil = dateUntil.AddMonths(1);
                        }

                        // generate the difference in months between the current date and the date of activity month selected date (projecting empty months for files data)
                        IEnumerable<Date> monthDifferenceInDates = Enumerable.Range(0, dateFrom.MonthDifference(dateUntil)).Select(i => dateFrom.AddMonths(i));

                        IEnumerable<Date> datesNotInSet = monthDifferenceInDates.Except(activityMonths.Select(e => e.Date));

                        List<ActivityMonth> results = activityMonths.ToList();

                        results.AddRange(datesNotInSet.Select(dt => ActivityMonth.CreateEmpty(dog, dt, _timeNow)));

                        result = results;
                    }

                    _logger.Log(LogEntry.Debug(this, LogData.Create("InsertMissingActivityMonths completed for months", result)));

                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed, so a failure partway through returns
                    // whatever result held at that point, often an empty list.
                    _logger.Log(LogEntry.Error(this, LogData.Create(e)));
                }

                return result;
            });
        }


    }
}
