/*
 * Shows content while a transfer is under way: true maps to opacity 1 and false to 0. Any non-bool
 * value is passed back unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class DataTransferStatusToOpacityConverter
        : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is bool undergoingTransfer)
            {
                // The value is stored as a double, so the boxed result is a double rather than an
                // int.
                double opacity = undergoingTransfer ? 1 : 0;
                return opacity;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
