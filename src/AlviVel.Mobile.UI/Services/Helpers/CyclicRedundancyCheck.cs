/*
 * Computes a 16-bit CRC-CCITT checksum over a byte array without a lookup table; an empty array
 * returns the initial 0xFFFF.
 */
using System.Net.WebSockets;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public static class CyclicRedundancyCheck
    {
        public static int Crc16Ccitt(byte[] bytes)
        {
            var crc = 0xFFFF;        // initial value
            foreach (var oneByte in bytes)
            {
                var x = (crc >> 8) ^ oneByte;
                x ^= x >> 4;
                crc = (crc << 8) ^ (x << 12) ^ (x << 5) ^ (x);
                // Masking keeps only the low 16 bits after the left shifts widen the int.
                crc &= 0xFFFF;             
                
            }
            
            return crc;
        }
    }
}
