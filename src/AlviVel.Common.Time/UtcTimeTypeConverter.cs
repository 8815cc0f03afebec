/*
 * Type converter that builds UtcTime values from strings and DateTimes, starting from
 * UtcTime.Undefined.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace AlviVel.Common.Time
{
    /// <summary>
    /// Anything other than a string or a DateTime converts to UtcTime.Undefined, as for Date.
    /// </summary>
    public class UtcTimeTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(DateTime) ||
                   sourceType == typeof(string) ||
                   base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var utcTime = UtcTime.Undefined;
            if (value is string valueAsString)
            {
                // The bool result is ignored, so the value returned is whatever TryParse leaves in
                // utcTime.
                UtcTime.TryParse(valueAsString, out utcTime);
            }

            if (value is DateTime valueAsDateTime)
            {
                // The DateTime is passed on with its Kind unchanged; no local-to-UTC shift is made
                // here, unlike in UtcTimeSerializer.
                utcTime = TimeConvert.ToUtcTime(valueAsDateTime);
            }

            return utcTime;
        }
    }
}
