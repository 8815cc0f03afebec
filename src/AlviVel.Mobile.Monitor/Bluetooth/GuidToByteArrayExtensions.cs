using System;
using System.Linq;
using AlviVel.Common.Converters;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal static class GuidToByteArrayExtensions
    {
        /// <summary>
        /// Strips dashes from the standard string form and parses the hex pairs in that order.
        /// </summary>
        public static byte[] ToLittleEndianBytes(this Guid serviceId)
        {
            const char seperator = '-';
            return HexStringConverter
                .BytesFromString(serviceId.ToString().Replace($"{seperator}", ""))
                .ToArray();
        }
    }
}
