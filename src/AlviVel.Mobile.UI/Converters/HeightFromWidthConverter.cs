using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Divides a width by the width-to-height ratio given as the converter parameter, so that
    /// ConverterParameter=3 gives a height a third of the width.
    /// </summary>
    public class HeightFromWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            var ratio = parameter == null ? 1d : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return width <= 0 || ratio <= 0 ? -1d : width / ratio;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
