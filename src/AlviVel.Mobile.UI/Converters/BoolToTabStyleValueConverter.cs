/*
 * Picks the selected or unselected panel heading tab Style from the application resources
 * according to a bool. It returns null when the input isn't a bool, the target type isn't Style,
 * or the resource is missing or isn't a Style.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class BoolToTabStyleValueConverter
        : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is bool undergoingTransfer && targetType == typeof(Style))
            {
                string resourceKey = undergoingTransfer
                    ? "PanelHeadingTabSelected"
                    : "PanelHeadingTabUnselected";

                // Application.Current must already be set when the binding is evaluated.
                if(Application.Current.Resources.TryGetValue(resourceKey, out object resource) &&
                   resource is Style style)
                {
                    return style;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
