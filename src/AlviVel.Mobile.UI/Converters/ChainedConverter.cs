/*
 * Runs a value through the listed converters in insertion order, feeding each result into the
 * next. An empty list returns the value unchanged, and reverse conversion is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    internal class ChainedConverter
        : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => this.Aggregate(value, (input, converter) => converter.Convert(input, targetType, parameter, culture));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
