/*
 * Carries one raw upload from a dog's activity monitor. It holds a timestamp, activity, step and
 * total-step readings as arrays of byte arrays, a status byte and error log, and optional battery
 * voltage, firmware and hardware. The monitor's epoch and model are included too, and the upload
 * is tied to a monitor and a dog by their ids.
 */
using System;
using NullGuard;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class FetchDto
    {
        [AllowNull] public UtcTime Timestamp { get; set; }
        [AllowNull] public byte[][] ActivityData { get; set; }
        [AllowNull] public byte[][] StepsData { get; set; }
        [AllowNull] public byte[][] TotalStepsAndCurrentHour { get; set; }
        /// <summary>
        /// Maybe expresses a missing reading, while AllowNull also lets the property itself be
        /// null.
        /// </summary>
        [AllowNull] public Maybe<Voltage> BatteryLevel { get; set; }
        
        public Guid MonitorId { get; set; }
        
        [AllowNull] public byte Status { get; set; }
        
        [AllowNull] public byte[] ErrorLog { get; set; }
        
        public Guid DogId { get; set; }
        
        [AllowNull] public UtcTime MonitorEpoch { get; set; }
        
        [AllowNull] public Maybe<string> MonitorFirmware { get; set; }
        
        [AllowNull] public Maybe<string> MonitorHardware { get; set; }
        
        public MonitorModelVersion MonitorModel { get; set; }
    }
}
