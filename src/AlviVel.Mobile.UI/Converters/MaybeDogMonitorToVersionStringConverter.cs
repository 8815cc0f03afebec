using System;
using System.Globalization;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Enums;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The model and firmware of the dog's monitor, for example "PP04 1.2.3"; the "unknown"
    /// text when the monitor is not one the app recognises; empty when there is no monitor.
    /// </summary>
    public class MaybeDogMonitorToVersionStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Maybe<DogMonitor> maybeDogMonitor) || maybeDogMonitor.HasNoValue)
            {
                return string.Empty;
            }

            if (!(maybeDogMonitor.Value.Monitor is RecognisedMonitor monitor) || monitor.MonitorVersion == null || monitor.MonitorVersion.Model == MonitorModelVersion.Unknown)
            {
                return MonitorResources.DogProfileEditPageMonitorVersionUnknown;
            }

            var version = monitor.MonitorVersion;
            return version.Firmware.HasValue ? $"{version.Model} {version.Firmware.Value}" : version.Model.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
