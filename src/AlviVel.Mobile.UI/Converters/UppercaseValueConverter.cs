/*
 * Binding converter upper-casing the value's text with the binding culture, or the current culture
 * if none; null stays null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class UppercaseValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value?.ToString().ToUpper(culture ?? CultureInfo.CurrentCulture);

        /// <summary>
        /// Converting back upper-cases again.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value, targetType, parameter, culture);
    }
}
