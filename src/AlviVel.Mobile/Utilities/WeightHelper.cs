/*
 * Weight utilities that round values half away from zero, parse user-entered numbers in the
 * current culture, convert weights and units between the legacy and unit-of-measure enums, and
 * pick a circle image for a feedback category. The methods are independent of each other.
 * ConvertOldWeightValueToNewUnit maps both legacy units to common ones before handing the
 * arithmetic to Weight.
 */
using System;
using System.Globalization;
using AlviVel.Common.Enums;
using AlviVel.Common.Extensions;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Mobile.Utilities
{
    public static class WeightHelper
    {
        /// <summary>
        /// AwayFromZero sends exact halves outward, so 2.25 to one place gives 2.3 rather than the
        /// 2.2 of the default banker's rounding, and 0.125 to two places gives 0.13.
        /// </summary>
        static double RoundToSpecifiedDecimalPlaces(int decimalPlaces, double value)
        {
            return Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);
        }

        public static double RoundToOneDecimalPlace(double val)
        {
            return RoundToSpecifiedDecimalPlaces(1, val);
        }

        public static double RoundToTwoDecimalPlaces(double val)
        {
            return RoundToSpecifiedDecimalPlaces(2, val);
        }

        public static double ConvertStringToDouble(string val)
        {
            double doubleValue = 0;
            // AllowDecimalPoint admits no sign, whitespace or group separator, so "-3" or " 4"
            // fail to parse. On failure TryParse sets the result to 0, which is then returned. The
            // decimal separator follows the current culture.
            double.TryParse(val, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out doubleValue);
            return doubleValue;
        }

        public static double ConvertOldWeightValueToNewUnit(double oldWeightValue, AlviVel.Common.Legacy.Enums.WeightUnit oldLegacyWeightUnit, AlviVel.Common.Legacy.Enums.WeightUnit newLegacyWeightUnit)
        {
            // Any legacy unit other than Kilogram is treated as Pound here, whereas
            // ConvertLegacyWeightUnitToCommon throws for other values.
            var oldWeightUnit = oldLegacyWeightUnit == AlviVel.Common.Legacy.Enums.WeightUnit.Kilogram
                ? AlviVel.Common.UnitOfMeasure.WeightUnit.Kilogram
                : AlviVel.Common.UnitOfMeasure.WeightUnit.Pound;

            var newWeightUnit = newLegacyWeightUnit == AlviVel.Common.Legacy.Enums.WeightUnit.Kilogram
                ? AlviVel.Common.UnitOfMeasure.WeightUnit.Kilogram
                : AlviVel.Common.UnitOfMeasure.WeightUnit.Pound;

            var newWeightValue = 0d;
            // Zero or negative weights skip conversion and return 0.
            if (oldWeightValue > 0)
            {
                newWeightValue = Weight.From(oldWeightUnit, oldWeightValue).In(newWeightUnit);
            }

            return newWeightValue;
        }

        public static AlviVel.Common.Legacy.Enums.WeightUnit ConvertCommonWeightUnitToLegacy(AlviVel.Common.UnitOfMeasure.WeightUnit weightUnit)
        {
            if (weightUnit == AlviVel.Common.UnitOfMeasure.WeightUnit.Kilogram)
            {
                return AlviVel.Common.Legacy.Enums.WeightUnit.Kilogram;
            }
            if (weightUnit == AlviVel.Common.UnitOfMeasure.WeightUnit.Pound)
            {
                return AlviVel.Common.Legacy.Enums.WeightUnit.Pound;
            } 

            // Only Kilogram and Pound have legacy counterparts, and any other value throws.
            throw new ArgumentOutOfRangeException();
        }

        public static AlviVel.Common.UnitOfMeasure.WeightUnit ConvertLegacyWeightUnitToCommon(AlviVel.Common.Legacy.Enums.WeightUnit weightUnit)
        {
            switch (weightUnit)
            {
                case AlviVel.Common.Legacy.Enums.WeightUnit.Kilogram:
                    return AlviVel.Common.UnitOfMeasure.WeightUnit.Kilogram;
                case AlviVel.Common.Legacy.Enums.WeightUnit.Pound:
                    return AlviVel.Common.UnitOfMeasure.WeightUnit.Pound;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static string GetPatchImageForIdealFeedbackCategory(IdealFeedbackCategory category)
        {
            string imageName = "";
            switch (category)
            {
                // Perfect and GoodProgress map to the happy image, SlowProgress, Oops and
                // NoProgress to the neutral one, and Careful and Warning to the unhappy one.
                case IdealFeedbackCategory.Perfect:
                case IdealFeedbackCategory.GoodProgress:
                    imageName = "Patch/patch_happy_circle.png";
                    break;
                case IdealFeedbackCategory.SlowProgress:
                case IdealFeedbackCategory.Oops:
                case IdealFeedbackCategory.NoProgress:
                    imageName = "Patch/patch_neutral_circle.png";
                    break;
                case IdealFeedbackCategory.Careful:
                case IdealFeedbackCategory.Warning:
                    imageName = "Patch/patch_unhappy_circle.png";
                    break;
                // Categories not listed fall through and return the initial empty name.
                default:
                    break;
            }

            return imageName;
        }
    }
}
