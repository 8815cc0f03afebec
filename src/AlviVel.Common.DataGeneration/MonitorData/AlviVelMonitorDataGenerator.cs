/*
 * Produces pseudo-random bytes for monitor-data tests. The generator restarts from the same seed
 * on each call, so n bytes always match the first n bytes of any longer request. A request for
 * zero returns a fixed two-byte array.
 */
namespace AlviVel.Common.DataGeneration.MonitorData
{
    public class AlviVelMonitorDataGenerator
    {
        public static byte[] Generate(ushort numberOfDataPoints)
        {
            if (numberOfDataPoints == 0)
            {
                return new byte[] { 0x01, 0x00 };
            }

            var result = new byte[numberOfDataPoints];

            ushort x = 0x7e57;
            for (ushort i = 0; i < numberOfDataPoints; i++)
            {
                // Advances a 16-bit linear-feedback shift register, feeding the XOR of bits 0, 2,
                // 3 and 5 back into bit 15.
                var y = (ushort)((x ^ (x >> 2) ^ (x >> 3) ^ (x >> 5)) & 0x01);
                x = (ushort)((x >> 1) | (y << 15));

                var z = (ushort)((x & 0x3f) * (x & 0x3f) * (x & 0x3f));
                result[i] = (byte)(((z >> 12) & 0xf) | ((z / 1120) & 0x30) | ((z / 320) & 0xc0));
            }

            return result;
        }
    }
}
