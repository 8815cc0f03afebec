/*
 * Boolean-negating converter that can also be used directly as a XAML markup extension, because
 * ProvideValue returns the instance itself.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Converters
{
    public class InvertBooleanConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an exact bool target type is accepted. Any other target type throws.
            if (targetType != typeof(Boolean))
            {
                throw new ArgumentException("Bad type conversion for NotBooleanConverter");
            }

            // A null or non-bool value counts as false, so it converts to true. True converts to
            // false.
            var result = false;
            if (value != null && value is bool)
            {
                result = (bool)value;
            }

            return !result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so converting back reuses Convert.
            return Convert(value, targetType, parameter, culture);
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
