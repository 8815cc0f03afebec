using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Wraps one value in a list, for example to pass it as the only format argument of a
    /// segmented label.
    /// </summary>
    public class ToSingleItemListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new List<object> { value };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
