/*
 * Formats a double, or a numeric string, with exactly one decimal place in the binding culture,
 * and parses edited text back to a double; if parsing or formatting fails, either direction
 * returns the input unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;


namespace AlviVel.Mobile.Converters
{
    public class DecimalPlaceValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are neither a string nor a double, such as null or an int, keep this 0.0
            // and come out as "0.0".
            var convertValue = 0.00;
            try
            {
                // Tries the binding culture first, then the current culture, then the invariant
                // one. Decimal separators therefore follow the locale, so "3,5" in a comma-decimal
                // culture parses to 3.5.
                CultureInfo localeCulture = culture ?? CultureInfo.CurrentCulture ?? CultureInfo.InvariantCulture;
                if (value is string)
                {
                    // An empty or whitespace string counts as 0.0. A string like "abc" makes Parse
                    // throw, so the catch below returns "abc" itself.
                    convertValue = string.IsNullOrWhiteSpace(value as string) ? 0.0 : double.Parse((string)value, localeCulture);
                }
                else if (value is double)
                {
                    convertValue = (double)value;
                }
				var doubleValue = System.Convert.ToDouble(convertValue, localeCulture);
                // For example, 3.14159 becomes "3.1".
                return string.Format(localeCulture, "{0:0.0}", doubleValue);
            }
            catch (Exception)
            {
                // Fall back to the unconverted value
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                try
                {
                    CultureInfo localeCulture = culture ?? CultureInfo.CurrentCulture ?? CultureInfo.InvariantCulture;
                    // Parses with the same culture chain as Convert; input that is not a string,
                    // or cannot be parsed, is returned as it came.
                    return double.Parse(System.Convert.ToString(value), localeCulture);
                }
                catch (Exception)
                {
                    // Fall back to the unconverted value
                }
            }
            return value;
        }
    }
}
