using System;
using System.Linq;
using AlviVel.Common.Converters;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal static class GuidToByteArrayExtensions
    {
        /// <summary>
        /// Strips dashes from the standard string form, parses the hex pairs and reverses their order.
        /// </summary>
        public static byte[] ToLittleEndianBytes(this Guid serviceId)
        {
            const char seperator = '-';
            return Enumerable.Reverse(HexStringConverter
                .BytesFromString(serviceId.ToString().Replace($"{seperator}", "")))
                .ToArray();
        }
    }
}
