/*
 * Converts byte sequences to uppercase hexadecimal text, two characters per byte, and back.
 */
namespace AlviVel.Common.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    public static class HexStringConverter
    {
        public static string StringFromBytes(IEnumerable<byte> bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));
            
            // SelectMany flattens each two-digit string into characters; bytes 0x0A, 0xFF give
            // "0AFF".
            return string.Concat(bytes.SelectMany(b => b.ToString("X2")));
        }
        
        public static List<byte> BytesFromString(string hexString)
        {
            if (hexString == null)
                throw new ArgumentNullException(nameof(hexString));
            
            // Only whole pairs of hex digits in either case pass, so odd lengths are rejected; an
            // empty string yields an empty list.
            if (!Regex.IsMatch(hexString, "^([0-9A-Fa-f]{2})*$"))
                throw new ArgumentException(@"The hex string is not valid.", nameof(hexString));

            return Enumerable.Range(0, hexString.Length / 2)
                .Select(i => byte.Parse(hexString.Substring(i * 2, 2),
                    NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToList();
        }
    }
}
