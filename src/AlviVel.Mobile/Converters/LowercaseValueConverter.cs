/*
 * Lower-cases bound text and turns null, non-string or whitespace-only values into an empty
 * string. Converting back returns the value unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class LowercaseValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            // ToLower without arguments uses the current culture.
            return string.IsNullOrWhiteSpace(text) ? string.Empty : text.ToLower();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
