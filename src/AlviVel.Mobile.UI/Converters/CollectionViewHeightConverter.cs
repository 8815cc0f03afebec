/*
 * Multiplies an int item count by a per-item size passed as the converter parameter, giving a
 * total length. Non-int values yield 0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class CollectionViewHeightConverter
        : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be an integer string: for 5 items and "40", the result is 200.
            if(value is int number &&
               int.Parse((string)parameter) is int barWidth)
            {
                return number * barWidth;
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
