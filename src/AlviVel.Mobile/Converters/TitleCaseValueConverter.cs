/*
 * Capitalises the first character of bound text and leaves the rest unchanged. Null, non-string or
 * whitespace-only values become an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class TitleCaseValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            // A one-character string is upper-cased whole. Longer text keeps everything after the
            // first character as it is, so walk becomes Walk and mY dog becomes MY dog.
            return text.Length < 2 ? text.ToUpper() : char.ToUpper(text[0]) + text.Substring(1, text.Length - 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
