/*
 * Describes the monitor attached to a dog: its connection keys, network address, model, hardware
 * and firmware versions and battery reading, plus the id and audit times it inherits from
 * BaseAuditDTO.
 */
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    public class Monitor : BaseAuditDTO
    {
        public string ConnectionKey { get; set; }

        public string IotHubSymmetricKey { get; set; }

        public UtcTime Epoch { get; set; }

        public string IeeeAddress { get; set; }

        public MonitorModelVersion Model { get; set; }

        public string FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        /// <summary>
        /// In millivolts; null when not known.
        /// </summary>
        public int? BatteryVoltage { get; set; }

        public MonitorType MonitorType { get; set; }
    }
}
