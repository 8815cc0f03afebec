/*
 * Returns true only when the bound value is a string with at least one non-whitespace character.
 * Null, non-string and whitespace-only values give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class StringNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as string;
            return !string.IsNullOrWhiteSpace(val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
