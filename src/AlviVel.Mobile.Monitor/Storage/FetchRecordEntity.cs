/*
 * Persisted shape of a fetch record, using plain Guid, DateTime, nullable and primitive types that
 * the dictionary stores serialise. ToFetchRecord converts it to the domain FetchRecord, and
 * FetchDataStore.AddFetch performs the reverse mapping.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using System;
using AlviVel.Common.Extensions;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal class FetchRecordEntity
    {
        public Guid Id { get; set; }
        
        public DateTime Timestamp { get; set; }
        
        public Guid MonitorId { get; set; }
        
        public DateTime MonitorEpoch { get; set; }

        public Guid DogId { get; set; }

        public byte Status { get; set; }

        public MonitorModelVersion MonitorModel { get; set; }

        /// <summary>
        /// Null here and in MonitorHardware becomes an empty Maybe in ToFetchRecord.
        /// </summary>
        public string? MonitorFirmware { get; set; }

        public string? MonitorHardware { get; set; }
        
        /// <summary>
        /// Battery level as a whole number of millivolts; null means no reading, and a value such
        /// as 3700 turns back into a Voltage through Voltage.FromMillivolts.
        /// </summary>
        public int? BatteryLevelInMillivolts { get; set; }
        
        public byte[] ErrorLog { get; set; }

        public FetchRecord ToFetchRecord()
        {
            return new FetchRecord(
                Id,
                TimeConvert.ToUtcTime(Timestamp),
                MonitorId.ToId<AlviVel.Common.Domain.Monitor>(),
                TimeConvert.ToUtcTime(MonitorEpoch),
                DogId.ToId<Dog>(),
                Status,
                MonitorModel,
                MonitorFirmware.ToMaybe(),
                MonitorHardware.ToMaybe(),
                BatteryLevelInMillivolts.ToMaybe()
                    .Select(Voltage.FromMillivolts),
                ErrorLog);
        }
    }
}
