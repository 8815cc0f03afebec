using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Half of a size, as the corner radius that makes a square element round.
    /// </summary>
    public class RadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var radius = Math.Max(0d, System.Convert.ToDouble(value, CultureInfo.InvariantCulture) / 2d);
            return targetType == typeof(CornerRadius) ? (object)new CornerRadius(radius) : radius;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
