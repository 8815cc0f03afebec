/*
 * Reads a monitor's model, firmware and hardware revision strings from a connection. Only the
 * model string is interpreted, by the injected parser; firmware and hardware are returned as read.
 * Each method performs a single read and they share no state, so they can run in any order.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    class MonitorVersionReader : IMonitorVersionReader
    {
        private readonly IMonitorVersionModelParser _monitorVersionModelParser;

        public MonitorVersionReader(IMonitorVersionModelParser monitorVersionModelParser)
        {
            _monitorVersionModelParser = monitorVersionModelParser;
        }

        public async Task<MonitorModelVersion> ReadModel(IMonitorConnection monitorConnection)
        {
            var modelString = await monitorConnection.ReadString(Characteristics.ModelNumberString);
            // A model string the parser cannot read comes back as Unknown rather than as an error.
            return _monitorVersionModelParser.Parse(modelString);
        }

        public async Task<string> ReadFirmware(IMonitorConnection monitorConnection)
        {
            return await monitorConnection.ReadString(Characteristics.FirmwareRevisionString);
        }

        public async Task<string> ReadHardware(IMonitorConnection monitorConnection)
        {
            return await monitorConnection.ReadString(Characteristics.HardwareRevisionString);
        }
    }
}
