/*
 * Picks the bar colour for one day of dog history from its minute counts: no data, goal not met,
 * or goal met.
 */
using System;
using System.Globalization;
using AlviVel.Mobile.ViewModels;
using Brand = AlviVel.Mobile.Theme.Brand;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class DogHistoryDayColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dayViewModel = value as DogHistoryDayViewModel;
            if (dayViewModel == null)
            {
                return Brand.DogHistoryBarNoData;
            }

            // A day with no positive exercise, pottering or resting minutes counts as no data, the
            // same as a missing view model.
            if (dayViewModel.ExerciseMinutes <= 0 && dayViewModel.PotteringMinutes <= 0 && dayViewModel.RestingMinutes <= 0)
            {
                return Brand.DogHistoryBarNoData;
            }

            // Only exercise minutes are compared with the goal. For example, 30 minutes against a
            // goal of 45 is not met, while 45 or more is met.
            if (dayViewModel.ExerciseMinutes < dayViewModel.ExerciseGoal)
            {
                return Brand.DogHistoryBarGoalNotMet;
            }

            return Brand.DogHistoryBarGoalMet;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
