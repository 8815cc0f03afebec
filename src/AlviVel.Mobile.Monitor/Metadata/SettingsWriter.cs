/*
 * Writes a settings byte array to a monitor after cutting it to the length that model accepts. V1
 * takes 11 bytes; every other value, including Unknown, takes 13. For example, a 15-byte array
 * sent to a V2 monitor loses its last two bytes, while shorter arrays are written unchanged.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    class SettingsWriter : ISettingsWriter
    {
        public async Task SaveSettings(
            IMonitorConnection monitorConnection, byte[] settings, MonitorModelVersion model)
        {

            var maxSettingsLength = GetMaxSettingsLength(model);
            var trimmedSettings = Trimmed(settings, maxSettingsLength);
            await monitorConnection.Write(Characteristics.Settings, trimmedSettings);
        }

        /// <summary>
        /// Returns the same array instance when it already fits, and a new truncated copy
        /// otherwise.
        /// </summary>
        private static T[] Trimmed<T>(T[] array, int length) =>
            array.Length > length
                ? array.Take(length).ToArray()
                : array;

        private static int GetMaxSettingsLength(MonitorModelVersion modelVersion)
        {
            switch (modelVersion)
            {
                case MonitorModelVersion.V1:
                    return 11;
                default:
                    return 13;
            }
        }
    }
}
