/*
 * Binding converter giving true for any non-null value, even an empty string or zero; it cannot
 * convert back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class IsNotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
