/*
 * Unboxes a bound value to int for display.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class DogHistoryMinutesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int works here. Any other type throws InvalidCastException, and null
            // throws NullReferenceException.
            return (int)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
