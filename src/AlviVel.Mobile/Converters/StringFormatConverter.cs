/*
 * Formats the bound value using a format string passed as the converter parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class StringFormatConverter : IValueConverter
    {
        /// <summary>
        /// The bound value arrives as args, and the converter parameter arrives as value. With a
        /// parameter of {0} km and a bound 5, the result is 5 km.
        /// </summary>
        public object Convert(object args, Type targetType, object value, CultureInfo culture)
        {
            var format = value as string;
            if (format == null)
            {
                // A parameter that is not a string is returned as the result in place of the
                // formatted text.
                return value;
            }

            // An object array supplies several format arguments. Any other value, including null,
            // is passed as the single argument.
            var argsArray = args as object[];
            if (argsArray != null)
            {
                return string.Format(format, argsArray);
            }

            return string.Format(format, args);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
