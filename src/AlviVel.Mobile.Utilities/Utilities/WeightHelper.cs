using System;
using System.Globalization;
using AlviVel.Common.Enums;
using AlviVel.Common.UnitOfMeasure;
using LegacyWeightUnit = AlviVel.Common.Legacy.Enums.WeightUnit;

namespace AlviVel.Mobile.Utilities.Utilities
{
    public static class WeightHelper
    {
        /// <summary>
        /// Midpoints round away from zero: 2.25 gives 2.3.
        /// </summary>
        public static double RoundToOneDecimalPlace(this double value)
        {
            return Math.Round(value, 1, MidpointRounding.AwayFromZero);
        }

        public static double RoundToTwoDecimalPlaces(this double value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A decimal number in the device culture; anything that does not parse gives 0.
        /// </summary>
        public static double ConvertStringToDouble(string value)
        {
            double.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out var result);
            return result;
        }

        /// <summary>
        /// The value in the new unit; a value that is zero or below gives 0.
        /// </summary>
        public static double ConvertOldWeightValueToNewUnit(double oldWeightValue, LegacyWeightUnit oldWeightUnit, LegacyWeightUnit newWeightUnit)
        {
            if (oldWeightValue <= 0)
            {
                return 0d;
            }

            return Weight.From(ConvertLegacyWeightUnitToCommon(oldWeightUnit), oldWeightValue)
                .In(ConvertLegacyWeightUnitToCommon(newWeightUnit));
        }

        public static LegacyWeightUnit ConvertCommonWeightUnitToLegacy(this WeightUnit weightUnit)
        {
            if (weightUnit == WeightUnit.Kilogram)
            {
                return LegacyWeightUnit.Kilogram;
            }

            if (weightUnit == WeightUnit.Pound)
            {
                return LegacyWeightUnit.Pound;
            }

            throw new ArgumentOutOfRangeException(nameof(weightUnit));
        }

        public static WeightUnit ConvertLegacyWeightUnitToCommon(LegacyWeightUnit weightUnit)
        {
            switch (weightUnit)
            {
                case LegacyWeightUnit.Kilogram:
                    return WeightUnit.Kilogram;
                case LegacyWeightUnit.Pound:
                    return WeightUnit.Pound;
                default:
                    throw new ArgumentOutOfRangeException(nameof(weightUnit));
            }
        }

        /// <summary>
        /// The Patch image for the ideal-weight feedback button: happy for good progress, neutral
        /// for slow or no progress, unhappy when the weight moves the wrong way.
        /// </summary>
        public static string GetPatchImageForIdealFeedbackCategory(IdealFeedbackCategory category)
        {
            switch (category)
            {
                case IdealFeedbackCategory.Perfect:
                case IdealFeedbackCategory.GoodProgress:
                    return "Patch/patch_happy_circle.png";
                case IdealFeedbackCategory.SlowProgress:
                case IdealFeedbackCategory.Oops:
                case IdealFeedbackCategory.NoProgress:
                    return "Patch/patch_neutral_circle.png";
                case IdealFeedbackCategory.Careful:
                case IdealFeedbackCategory.Warning:
                    return "Patch/patch_unhappy_circle.png";
                default:
                    return string.Empty;
            }
        }
    }
}
