using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    /// <summary>
    /// Callers pass the status byte that was already read, so no extra read is needed to decide.
    /// </summary>
    internal interface IErrorLogReader
    {
        /// <summary>
        /// Reads the error log, no matter what the device model, but only if the monitor status is new entry in error log
        /// </summary>
        /// <returns>The log (v3), or empty for a v2</returns>
        Task<byte[]> ReadErrorLogIfV3AndAbove(byte status, MonitorModelVersion model, IMonitorConnection monitorConnection);
    }
}
