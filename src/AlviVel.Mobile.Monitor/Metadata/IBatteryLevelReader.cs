using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    /// <summary>
    /// Battery voltage is supported only on some models, so an empty value is expected rather than
    /// an error.
    /// </summary>
    internal interface IBatteryLevelReader
    {
        /// <summary>
        /// Reads the battery level of the current device
        /// </summary>
        /// <param name="monitorConnection">The monitor connection</param>
        /// <param name="model">The model of the monitor that has been detected</param>
        /// <returns>Null for V2s, for V3s *ATTEMPTS* to read the level and may return null</returns>
        Task<Maybe<Voltage>> ReadBatteryLevel(IMonitorConnection monitorConnection, MonitorModelVersion model);
    }
}
