/*
 * Binding converter testing whether a bound Maybe<DogMonitor> holds a monitor that is a
 * LocationMonitor.
 */
using System;
using System.Globalization;
using AlviVel.Common.Monitors;
using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// True when the dog's monitor is a location (GPS) monitor.
    /// </summary>
    public class MaybeDogMonitorIsLocationMonitorConverter : IValueConverter
    {
        /// <summary>
        /// Any other value type, or Nothing, gives false; HasValue is checked before Value is read,
        /// so Nothing never throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Maybe<DogMonitor> maybeDogMonitor && maybeDogMonitor.HasValue && maybeDogMonitor.Value.Monitor is LocationMonitor;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
