using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Full opacity for a day whose exercise goal was met, and the given lower opacity for one
    /// whose goal was not.
    /// </summary>
    public class DogHistoryMinuteOpacityColourConverter : IValueConverter
    {
        private readonly double _goalNotMetOpacity;

        public DogHistoryMinuteOpacityColourConverter(double goalNotMetOpacity)
        {
            _goalNotMetOpacity = goalNotMetOpacity;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool goalMet && goalMet ? 1d : _goalNotMetOpacity;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
