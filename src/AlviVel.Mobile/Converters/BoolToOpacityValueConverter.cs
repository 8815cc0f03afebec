/*
 * Maps a bound bool to an opacity, so that false shows the element at Brand.DisabledOpacityState
 * and anything else shows it fully opaque.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Converters
{
    public class BoolToOpacityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && !(bool)value)
            {
                return Brand.DisabledOpacityState;
            }

            // True, null and values that are not bool all land here.
            return 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
