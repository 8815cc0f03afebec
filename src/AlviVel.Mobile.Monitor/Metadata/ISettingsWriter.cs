/*
 * Writes a settings byte array to a monitor through a supplied connection, given the monitor's
 * model version.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    internal interface ISettingsWriter
    {
        Task SaveSettings(IMonitorConnection monitorConnection, byte[] Settings, MonitorModelVersion model);
    }
}
