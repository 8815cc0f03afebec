using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// True when the value is an instance of the type given as the converter parameter, for
    /// example ConverterParameter={x:Type dtos:DeclinedToQuote}.
    /// </summary>
    public class TypeMatchesParameterValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null && parameter is Type type && type.IsInstanceOfType(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
