/*
 * Records a fetch and its parts. AddFetch stores the fetch metadata and returns the FetchId that
 * AddData and AddMonitorVersion then take, so AddFetch must run before those calls.
 * MarkSettingsChanged flags that a dog's settings have changed.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal interface IFetchDataWriter
    {
        /// <summary>
        /// Firmware, hardware and battery level are optional here, while the status byte and the
        /// error log bytes are always required.
        /// </summary>
        Task<FetchId> AddFetch(
            UtcTime timestamp,
            Id<Common.Domain.Monitor> monitorId,
            MonitorModelVersion monitorModel,
            Maybe<string> monitorFirmware,
            Maybe<string> monitorHardware,
            UtcTime monitorEpoch,
            Id<Dog> dogId,
            byte status,
            Maybe<Voltage> batteryLevel,
            byte[] errorLog);
        Task AddData(FetchId fetchId, RawFetchDataType type, byte[] data);

        void AddMonitorVersion(FetchId fetchId, MonitorVersion version);

        Task MarkSettingsChanged(Id<Dog> dogId);
    }
}
