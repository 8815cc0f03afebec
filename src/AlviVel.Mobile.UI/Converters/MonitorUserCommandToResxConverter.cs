using System;
using System.Globalization;
using AlviVel.Mobile.UI.PageModels.Monitor;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The resource key ("File.Key") of the instruction for what the user should do to the
    /// monitor; chain with ResxTranslatorConverter for the text.
    /// </summary>
    public class MonitorUserCommandToResxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case MonitorUserCommand.Click:
                    return "MonitorResources.ClickMonitorCommand";
                case MonitorUserCommand.ClickAgain:
                    return "MonitorResources.ClickMonitorAgainCommand";
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
