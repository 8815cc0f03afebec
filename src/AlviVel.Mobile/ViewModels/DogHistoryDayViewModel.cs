/*
 * Turns one ActivityDay into a history row: a date label, exercise, pottering and resting minutes,
 * the goal, and flags for goal met and pending sync, with "today" judged in the given time zone.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Localize.Time;

namespace AlviVel.Mobile.ViewModels
{
    public class DogHistoryDayViewModel
    {
        public ActivityDay ActivityDay { get; set; }

        public string FormattedDate { get; set; }

        public int ExerciseMinutes { get; set; }

        public int PotteringMinutes { get; set; }

        public int RestingMinutes { get; set; }

        public int ExerciseGoal { get; set; }

        public bool HasMetExerciseGoal { get; set; }

        public bool NeedsSync { get; set; }

        public static DogHistoryDayViewModel FromActivityDay(ActivityDay activityDay, TimeZoneInfo timeZoneInfo, ILocalisedDateTimeProvider dateTimeProvider, ITimeNow timeNow)
        {
            // Dates from seven days before today through today use the informal day-name format,
            // and all other dates use date and day; if today is Friday, last Friday still gets the
            // informal label.
            var formattedDate = activityDay.Date >= timeNow.DateNow(timeZoneInfo).AddDays(-7) && activityDay.Date <= timeNow.DateNow(timeZoneInfo)
                                       ? dateTimeProvider.Get(activityDay.Date, DateTimeViewFormat.FullNameOfDayOrInformal)
                                       : dateTimeProvider.Get(activityDay.Date, DateTimeViewFormat.DateAndDay);

            // The goal counts as met only with non-zero activeness and the goal flag set, and
            // never for today's date.
            var hasMetExerciseGoal = activityDay.Activeness > 0 && activityDay.UserGoalAchieved && !(activityDay.Date == timeNow.LocalNow(timeZoneInfo).Date);

            // NeedsSync can be true only for days whose goal is not counted as met.
            return new DogHistoryDayViewModel
            {
                ActivityDay = activityDay,
                FormattedDate = formattedDate,
                ExerciseMinutes = activityDay.Activeness,
                ExerciseGoal = activityDay.UserGoal,
                PotteringMinutes = activityDay.TotalPotteringMinutes,
                RestingMinutes = activityDay.TotalRestMinutes,
                HasMetExerciseGoal = hasMetExerciseGoal,
                NeedsSync = !hasMetExerciseGoal && activityDay.NeedsSync
            };
        }
    }
}
