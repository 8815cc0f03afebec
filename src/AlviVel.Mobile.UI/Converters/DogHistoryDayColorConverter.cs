using System;
using System.Globalization;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The colour of a day's bar in the activity history: no-data grey for a day with no
    /// recorded minutes, and the goal-met or goal-not-met colour otherwise.
    /// </summary>
    public class DogHistoryDayColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ActivityDayDto day) || (day.ExerciseMinutes <= 0 && day.PotteringMinutes <= 0 && day.RestingMinutes <= 0))
            {
                return Brand.DogHistoryBarNoData;
            }

            return day.HasMetExerciseGoal ? Brand.DogHistoryBarGoalMet : Brand.DogHistoryBarGoalNotMet;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
