namespace AlviVel.Mobile.Utilities
{
    using System;

    /// <summary>
    /// Mini float is a simplified float with an exponent option with this byte format
    /// x is the mantissa and the y is the exponent
    /// if the exponent does exist then it has a range of 1-15
    /// 0000 xxxx = 0 xxxx.
    /// </summary>
    public static class MiniFloat8
    {
        /// <summary>
        /// Convert a mini float to a 16bit unsigned value.
        /// </summary>
        /// <param name="miniFloat">encoded as described in the type summary.</param>
        /// <returns>16bit ushort value.</returns>
        public static UInt16 ToUInt16(byte miniFloat)
        {
            // The high nibble is the value and the low nibble the shift. A low nibble of 0 returns
            // the high nibble as is.
            int exponent = miniFloat >> 4;
            int mantissa = miniFloat & 15;

            if (mantissa > 0)
            {
                // Otherwise 16 is added as an implicit leading bit and the shift is low nibble -
                // 1. Byte 0x35 gives 19 << 4 = 304.
                exponent |= 16;
                mantissa--;
            }

            exponent <<= mantissa;

            // prevent overflows if the exponent is larger than 16
            if (exponent > 65535)
            {
                // Large shifts pass 16 bits. Byte 0xFF gives 31 << 14, which is clamped to 65535.
                exponent = 65535;
            }

            return (ushort)exponent;
        }
    }
}
