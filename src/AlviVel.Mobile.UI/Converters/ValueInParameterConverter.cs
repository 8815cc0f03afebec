using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// True when the value is one of the values in the converter parameter, for example an
    /// x:Array of enum values.
    /// </summary>
    public class ValueInParameterConverter<T> : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is T typedValue && parameter is IEnumerable values && values.OfType<T>().Contains(typedValue);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
