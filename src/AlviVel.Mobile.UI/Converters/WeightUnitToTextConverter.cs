/*
 * Maps either of two weight unit representations to the same localized short unit text.
 */
using System;
using System.Globalization;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// The short unit name for a weight unit, either the legacy enum's value or the unit of
    /// measure's instance.
    /// </summary>
    public class WeightUnitToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each unit has two case labels sharing one body. One matches the legacy enum by
            // constant pattern; the other compares a WeightUnit instance with ==.
            switch (value)
            {
                case Common.Legacy.Enums.WeightUnit.Kilogram:
                case WeightUnit unit when unit == WeightUnit.Kilogram:
                    return CommonResources.UnitsKilogram;
                case Common.Legacy.Enums.WeightUnit.Pound:
                case WeightUnit unit when unit == WeightUnit.Pound:
                    return CommonResources.UnitsPound;
                // Null, any other unit or any other type gives an empty string rather than null,
                // so a bound label shows nothing.
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
