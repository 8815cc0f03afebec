/*
 * Formats numbers as text with one decimal place and parses such text back. It uses the binding
 * culture, falling back to the current culture and then the invariant culture. Any parse or format
 * error returns the input untouched instead of throwing.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class DecimalPlaceValueConverter
        : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This stays 0 for null and for types other than string or double, so those display as
            // "0.0".
            double doubleValue = 0d;

            try
            {
                CultureInfo formatProvider = culture ?? CultureInfo.CurrentCulture ?? CultureInfo.InvariantCulture;

                if(value is string stringValue)
                {
                    doubleValue = string.IsNullOrWhiteSpace(stringValue)
                        ? 0d
                        : double.Parse(stringValue, formatProvider);
                }
                else if(value is double numericValue)
                {
                    doubleValue = numericValue;
                }

                // The custom format keeps one decimal place: 3.14159 gives "3.1" and 2 gives
                // "2.0". The decimal separator follows the chosen culture.
                return string.Format(formatProvider, "{0:0.0}", System.Convert.ToDouble(doubleValue, formatProvider));
            }
            catch(Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values are handed back as they are. Strings are parsed with the same
            // culture fallback used for display.
            if(!(value is string))
            {
                return value;
            }

            try
            {
                CultureInfo formatProvider = culture ?? CultureInfo.CurrentCulture ?? CultureInfo.InvariantCulture;
                return double.Parse(System.Convert.ToString(value), formatProvider);
            }
            catch(Exception)
            {
                return value;
            }
        }

        #endregion
    }
}
