/*
 * Picks the on or off toggle switch image file for a bound value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The image of a toggle switch in its on or off position.
    /// </summary>
    public class ToggleSwitchBoolToImageSourceConverter : IValueConverter
    {
        private const string OnImage = "Library/toggle_switch_on.png";
        private const string OffImage = "Library/toggle_switch_off.png";

        /// <summary>
        /// Only a boxed true gives the on image. False, null or any non-bool value gives the off
        /// image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            ImageSource.FromFile(value is bool isOn && isOn ? OnImage : OffImage);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
