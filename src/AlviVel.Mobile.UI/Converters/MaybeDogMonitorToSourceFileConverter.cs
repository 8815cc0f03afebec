/*
 * Turns an optional dog monitor into the bundled image file shown for it, choosing among three
 * fixed image paths.
 */
using System;
using System.Globalization;
using AlviVel.Common.Monitors;
using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The picture of the dog's monitor: the GPS tracker, the activity monitor, or a faded
    /// monitor when there is none.
    /// </summary>
    public class MaybeDogMonitorToSourceFileConverter : IValueConverter
    {
        private const string LocationMonitorImage = "Monitor/location_monitor_icon.png";
        private const string ActivityMonitorImage = "Monitor/v2_monitor_icon.png";
        private const string NoMonitorImage = "Monitor/no_monitor_icon.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Maybe<DogMonitor>, null included, is treated like an empty one
            // and gets the no-monitor image.
            if (!(value is Maybe<DogMonitor> maybeDogMonitor) || maybeDogMonitor.HasNoValue)
            {
                return ImageSource.FromFile(NoMonitorImage);
            }

            // Any monitor that is not a LocationMonitor, whatever its actual kind, gets the
            // activity monitor image.
            return ImageSource.FromFile(maybeDogMonitor.Value.Monitor is LocationMonitor ? LocationMonitorImage : ActivityMonitorImage);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
