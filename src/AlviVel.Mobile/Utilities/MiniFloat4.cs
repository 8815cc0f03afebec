namespace AlviVel.Mobile.Utilities
{
    using System;

    /// <summary>
    /// Mini float in a single byte.
    /// A byte whose bit 0 is x and bits 1-3 are yyy is interpreted as:
    /// if (value &lt;= 4) (value)
    /// else (0b1x &lt;&lt; (yyy - 1)).
    /// </summary>
    public static class MiniFloat4
    {
        /// <summary>
        /// Convert a mini float to a byte value.
        /// </summary>
        /// <param name="miniFloat">encoded as described in the type summary.</param>
        /// <returns>Decoded byte value of <paramref name="miniFloat"/>.</returns>
        public static byte ToByte(byte miniFloat)
        {
            // Codes 0 to 4 are literal. Above that, x with an implicit leading 1 gives 2 or 3,
            // shifted left by yyy - 1. Bits 4 to 7 are ignored. Code 5 gives 6, 14 gives 128, 15
            // gives 192.
            return miniFloat <= 4 ? 
                miniFloat : 
                (byte)((((miniFloat & 1) | 2) << (((miniFloat & 14) >> 1) - 1)));
        }

        /// <summary>
        /// Convert a byte value to a mini float.
        /// </summary>
        /// <param name="value">byte value.</param>
        /// <returns>1-byte mini float.</returns>
        public static byte FromByte(byte value)
        {
            if (value <= 4)
            {
                return value;
            }

            // Starts at yyy = 7 and lowers it by one per left shift until the top bit is set.
            // Values above 4 are nonzero, so the loop ends.
            byte result = 14;

            while ((value & 0x80) == 0)
            {
                result -= 2;
                value <<= 1;
            }

            // The bit after the leading 1 becomes x; lower bits are dropped, so results round
            // down. 10 encodes to 6, which decodes to 8.
            if ((value & 0x40) != 0)
            {
                result++;
            }

            return result;
        }
    }
}
