/*
 * Parses numbers whose decimal separator is either a comma or a dot: spaces are removed, a single
 * comma is turned into the decimal point, and the text is parsed with invariant rules.
 */
using System;
using System.Globalization;

namespace AlviVel.Common.Converters
{
    public static class StringToDoubleConverter
    {
        public static bool TryParse(string inputString, out double value)
        {
            if (inputString == null)
                throw new ArgumentNullException(nameof(inputString));
            
            // No sign is allowed by these styles, so "-1" returns false.
            return double.TryParse(
                ReplaceWhenCommaIsDecimalSeparator(inputString
                    .Replace(" ", string.Empty)),
                NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture.NumberFormat,
                out value);
        }

        private static string ReplaceWhenCommaIsDecimalSeparator(string doubleString)
        {
            var count = doubleString.Length;
            // One more than the index of the last comma, 0 while none has been seen.
            var digitsAfterThousandsSeparator = 0;
            // Scanning backwards, meeting a dot before any comma, or a second comma as in
            // "1,234,567", returns the text unchanged.
            while (count > 0)
            {
                if (doubleString.Substring(count - 1, 1) == ".")
                {
                    if (digitsAfterThousandsSeparator == 0)
                    {
                        return doubleString;
                    }
                }
                
                if (doubleString.Substring(count - 1, 1) == "," && digitsAfterThousandsSeparator == 0)
                {
                    digitsAfterThousandsSeparator = count;
                }
                else if (doubleString.Substring(count - 1, 1) == ",")
                {
                    return doubleString;
                }
                
                count--;
            }
                
            // With exactly one comma, dots become commas and that comma becomes the point:
            // "1.234,56" gives "1,234.56", i.e. 1234.56, while "1,234" gives 1.234.
            if (digitsAfterThousandsSeparator > 0)
            {
                doubleString = doubleString.Replace(".", ",");
                return doubleString.Substring(0, digitsAfterThousandsSeparator - 1)
                                            + "." +
                                            doubleString.Substring(digitsAfterThousandsSeparator);
            }

            return doubleString;
        }
    }
}
