using System;
using System.Globalization;
using AlviVel.Common.Monitors;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The monitor panel's title: the name of the kind of monitor attached, or the "get one" text
    /// when there is none.
    /// </summary>
    public class MaybeDogMonitorToTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Maybe<DogMonitor> maybeDogMonitor) || maybeDogMonitor.HasNoValue)
            {
                return DogsResources.DogProfileEditGetAAlviVel;
            }

            return maybeDogMonitor.Value.Monitor is LocationMonitor ? MonitorResources.AlviVelGps : MonitorResources.AlviVelActivity;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
