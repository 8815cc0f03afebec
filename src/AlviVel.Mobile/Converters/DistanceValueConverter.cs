/*
 * One-way converter that turns a DistanceViewModel into display text and returns an empty string
 * for anything else.
 */
using System;
using System.Globalization;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class DistanceValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In this pattern, the first slot uses 0.##, which shows at most two decimals and
            // drops trailing zeros (2.50 shows as 2.5). The second slot follows with no space.
            return value is DistanceViewModel viewModel ? viewModel.ToString("{0:0.##}{1}") : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("DistanceValueConverter A conversion back would be lossy!");
        }
    }
}
