using System;
using System.Globalization;
using Xamarin.Forms;
using static AlviVel.Mobile.UI.Theme.Brand;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The reverse of BoolToOpacityValueConverter: only an explicit true dims the element.
    /// </summary>
    public class FalseyBoolToOpacityValueConverter : IValueConverter
    {
        /// <summary>
        /// Opacity for a true value.
        /// </summary>
        public double OffOpacity { get; set; } = DisabledOpacityState;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool boolValue && boolValue ? OffOpacity : 1d;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
