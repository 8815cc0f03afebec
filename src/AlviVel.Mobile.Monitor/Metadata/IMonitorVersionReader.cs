/*
 * Reads a monitor's model, firmware and hardware over a supplied connection. The model comes back
 * already parsed into a MonitorModelVersion, while firmware and hardware stay plain strings.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    internal interface IMonitorVersionReader
    {
        Task<MonitorModelVersion> ReadModel(IMonitorConnection monitorConnection);
        Task<string> ReadFirmware(IMonitorConnection monitorConnection);
        Task<string> ReadHardware(IMonitorConnection monitorConnection);
    }
}
