using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// True when the value equals the converter parameter. A string parameter also matches a
    /// value whose text is the same, so an enum value can be compared with its name.
    /// </summary>
    public class ValueEqualsParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            AreEqual(value, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();

        internal static bool AreEqual(object value, object parameter)
        {
            if (Equals(value, parameter))
            {
                return true;
            }

            return parameter is string text && value != null && string.Equals(value.ToString(), text, StringComparison.Ordinal);
        }
    }
}
