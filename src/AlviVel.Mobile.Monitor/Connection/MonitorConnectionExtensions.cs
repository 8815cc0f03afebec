/*
 * Helpers on IMonitorConnection that turn raw characteristic reads into a byte, an enum value or a
 * UTF-8 string, and wrap a single byte for writing. Every read goes through the connection's Read,
 * and the enum and single-byte reads share ReadSingle's empty check.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal static class MonitorConnectionExtensions
    {
        /// <summary>
        /// Enum.ToObject does not check that the byte is a defined member. An unknown value such as
        /// 99 becomes an undefined enum value, and callers' switch default branches then receive
        /// it.
        /// </summary>
        public static async Task<T> ReadEnum<T>(this IMonitorConnection monitorConnection, Characteristic characteristic)
            where T : Enum
        {
            var datum = await monitorConnection.ReadSingle(characteristic);
            return (T) Enum.ToObject(typeof(T), datum);
        }

        /// <summary>
        /// Only the first byte is used, and any extra bytes are ignored. An empty read throws.
        /// </summary>
        public static async Task<byte> ReadSingle(this IMonitorConnection monitorConnection, Characteristic characteristic)
        {
            var data = await monitorConnection.Read(characteristic);

            if (data.Length == 0)
            {
                throw new InvalidOperationException($"Expected characteristic (ID: {characteristic.Id}) to have 1 or more bytes, got empty");
            }

            return data[0];
        }

        public static async Task<string> ReadString(this IMonitorConnection monitorConnection, Characteristic characteristic)
        {
            var rawBytes = await monitorConnection.Read(characteristic);
            // The whole buffer is decoded with nothing trimmed, so trailing padding bytes would
            // stay in the string.
            return System.Text.Encoding.UTF8.GetString(rawBytes);
        }

        /// <summary>
        /// Writes a one-element array holding the byte.
        /// </summary>
        public static async Task WriteSingle(this IMonitorConnection monitorConnection, Characteristic characteristic, byte data)
        {
            await monitorConnection.Write(characteristic, data.ToSingleItemArray());
        }
    }
}
