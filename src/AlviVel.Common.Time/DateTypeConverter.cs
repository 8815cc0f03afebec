/*
 * Converts strings and DateTime values to Date for TypeConverter consumers. Strings go through
 * Date.TryParse, and a DateTime keeps only its year, month and day. Any other input, or an
 * unparsable string, returns Date.Undefined instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace AlviVel.Common.Time
{
    public class DateTypeConverter : TypeConverter
    {
        #region Overrides of TypeConverter

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(DateTime) ||
                   sourceType == typeof(string) ||
                   base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var date = Date.Undefined;
            if (value is string valueAsString)
            {
                // The bool result is ignored because TryParse sets date to Undefined on failure.
                Date.TryParse(valueAsString, out date);
            }

            if (value is DateTime valueAsDateTime)
            {
                date = Date.LossyConvertFromDateTime(valueAsDateTime);
            }

            return date;
        }

        #endregion
    }
}
