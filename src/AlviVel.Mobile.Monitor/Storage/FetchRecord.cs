/*
 * Domain form of one stored fetch. It records when the fetch happened, which monitor and dog it
 * came from, the monitor's model and epoch, optional firmware, hardware and battery level, a
 * status byte and an error log. All of these are set in the constructor and read-only afterwards;
 * only Id, inherited from Entity, keeps a public setter. FetchRecordEntity.ToFetchRecord builds it
 * from persisted data, and FetchDataStore.DeleteFetch uses its Id to remove the stored copy.
 */
using AlviVel.Common;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal class FetchRecord : Entity
    {
        public FetchRecord(
            System.Guid id,
            UtcTime timestamp,
            Id<Common.Domain.Monitor> monitorId,
            UtcTime monitorEpoch,
            Id<Dog> dogId,
            byte status,
            MonitorModelVersion monitorModel,
            Maybe<string> monitorFirmware,
            Maybe<string> monitorHardware,
            Maybe<Voltage> batteryLevel,
            byte[] errorLog)
            {
                Id = id;
                Timestamp = timestamp;
                MonitorId = monitorId;
                MonitorEpoch = monitorEpoch;
                DogId = dogId;
                Status = status;
                MonitorModel = monitorModel;
                MonitorFirmware = monitorFirmware;
                MonitorHardware = monitorHardware;
                BatteryLevel = batteryLevel;
                ErrorLog = errorLog;
            }

        public UtcTime Timestamp { get; }
        public Id<Common.Domain.Monitor> MonitorId { get; }
        public UtcTime MonitorEpoch { get; }
        public Id<Dog> DogId { get; }
        public byte Status { get; }
        public MonitorModelVersion MonitorModel { get; }
        public Maybe<string> MonitorFirmware { get; }
        public Maybe<string> MonitorHardware { get; }
        public Maybe<Voltage> BatteryLevel { get; }
        /// <summary>
        /// Holds the same array reference passed to the constructor.
        /// </summary>
        public byte[] ErrorLog { get; }
    }
}
