using System;
using System.Globalization;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Looks up a "File.Key" value in the app's resources; any other text passes through as it
    /// is.
    /// </summary>
    public class ResxTranslatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value?.ToString();
            if (string.IsNullOrEmpty(key) || !StaticServiceProvider.IsInitialised)
            {
                return key;
            }

            return StaticServiceProvider.GetRequiredService<ILocalisationProvider>().GetValueOrKey(key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
