/*
 * Turns a weight unit into its localised label from the common resources, and accepts either of
 * two WeightUnit enums from different namespaces. Kilogram and Pound map to the matching resource
 * string. Null, other enum members, other types and any exception during the lookup all leave the
 * input value as the result.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.Converters
{
    public class WeightUnitToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is null)
                {
                    return value;
                }

                switch (value)
                {
                    // Legacy enum. A member other than Kilogram or Pound breaks out of the switch
                    // and reaches the final return.
                    case Common.Legacy.Enums.WeightUnit weightUnit:
                        switch (weightUnit)
                        {
                            case Common.Legacy.Enums.WeightUnit.Kilogram:
                                return Resources.CommonResources.UnitsKilogram;
                            case Common.Legacy.Enums.WeightUnit.Pound:
                                return Resources.CommonResources.UnitsPound;
                        }
                        break;

                    // Unit-of-measure enum, matched with equality checks, with the same two
                    // mappings as the legacy enum.
                    case Common.UnitOfMeasure.WeightUnit weightUnit:
                        if (weightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram)
                        {
                            return Resources.CommonResources.UnitsKilogram;
                        }
                        if (weightUnit == Common.UnitOfMeasure.WeightUnit.Pound)
                        {
                            return Resources.CommonResources.UnitsPound;
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }

            // Reached by unmatched values and after a caught exception, and returns the input
            // unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
