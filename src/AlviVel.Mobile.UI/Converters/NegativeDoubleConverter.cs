using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Negates a number, for example to start a bar one width to the left.
    /// </summary>
    public class NegativeDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            -System.Convert.ToDouble(value, CultureInfo.InvariantCulture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            -System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }
}
