/*
 * Describes one monitor for a client's preload: its id, IEEE address, optional connection key,
 * model, flags for unknown firmware or hardware, optional epoch and the owning dog's id.
 */
using System;
using NullGuard;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class MonitorInfoDto
    {
        public Guid Id { get; set; }
        
        public string IeeeAddress { get; set; }
        
        [AllowNull] public string ConnectionKey { get; set; }
        
        public MonitorModelVersion Model { get; set; }
        
        public bool FirmwareUnknown { get; set; }
        
        public bool HardwareUnknown { get; set; }
        
        [AllowNull] public UtcTime Epoch { get; set; }
        
        public Guid DogId { get; set; }
        
    }
}
