using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// True when the value does not equal the converter parameter; the opposite of
    /// ValueEqualsParameterConverter.
    /// </summary>
    public class ValueNotEqualsParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !ValueEqualsParameterConverter.AreEqual(value, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
