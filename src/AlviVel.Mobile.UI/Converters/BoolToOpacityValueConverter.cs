/*
 * Maps a bool binding to an opacity. False yields the configurable OffOpacity, while true and any
 * non-bool input yield full opacity. Conversion is one-way, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static AlviVel.Mobile.UI.Theme.Brand;

namespace AlviVel.Mobile.UI.Converters
{
    public class BoolToOpacityValueConverter
        : IValueConverter
    {
        #region Public Props

        /// <summary>
        ///     Value to use when set to false
        /// </summary>
        public double OffOpacity { get; set; } = DisabledOpacityState;

        #endregion
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an actual false dims the target; null and values of other types fall through to
            // 1.
            if(value is bool onOffValue && !onOffValue)
            {
                return OffOpacity;
            }

            return 1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
