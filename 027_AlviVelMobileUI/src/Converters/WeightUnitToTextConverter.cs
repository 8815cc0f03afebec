using System;
using System.Globalization;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The short unit name for a weight unit, read by name so any of the weight unit enums works.
    /// </summary>
    public class WeightUnitToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value?.ToString())
            {
                case "Kilogram":
                    return CommonResources.UnitsKilogram;
                case "Pound":
                    return CommonResources.UnitsPound;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
