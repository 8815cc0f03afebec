/*
 * Builds a month row for the history list: the month and year label in title case, and the number
 * of days in that month whose exercise goal was met.
 */
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Localize.Time;

namespace AlviVel.Mobile.ViewModels
{
    public class DogHistoryMonthViewModel
    {
        public string FormattedDate { get; private set; }

        public int ExerciseGoalsMet { get; private set; }

        public static DogHistoryMonthViewModel FromActivityMonth(ActivityMonth activityMonth, ILocalisedDateTimeProvider dateTimeProvider)
        {
            return new DogHistoryMonthViewModel
            {
                FormattedDate = dateTimeProvider.Get(activityMonth.Date, DateTimeViewFormat.MonthAndYear).ToTitleCase(),
                ExerciseGoalsMet = activityMonth.UserGoalsMet
            };
        }
    }
}
