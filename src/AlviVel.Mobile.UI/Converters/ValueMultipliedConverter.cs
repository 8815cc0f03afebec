/*
 * Binding converter scaling a number by a settable factor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Multiplies a number by Multiplier.
    /// </summary>
    public class ValueMultipliedConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to 1, leaving values unchanged; for example, 0.5 turns 40 into 20.
        /// </summary>
        public double Multiplier { get; set; } = 1d;

        /// <summary>
        /// Strings parse with the invariant culture, so "1.5" reads as one and a half.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * Multiplier;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
