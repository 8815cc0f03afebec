/*
 * Immutable record of a monitor's data as preloaded for a fetch: its id, connection key bytes,
 * model version, whether its firmware and hardware are unknown, and its epoch.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class MonitorInfo
    {
        public MonitorInfo(Id<Common.Domain.Monitor> id, byte[] connectionKey, MonitorModelVersion model, bool firmwareUnknown, bool hardwareUnknown, UtcTime epoch)
        {
            Id = id;
            // The array reference is stored as passed in, so later changes the caller makes to its
            // contents show through ConnectionKey.
            ConnectionKey = connectionKey;
            Model = model;
            FirmwareUnknown = firmwareUnknown;
            HardwareUnknown = hardwareUnknown;
            Epoch = epoch;
        }

        public Id<Common.Domain.Monitor> Id { get; }
        public byte[] ConnectionKey { get; }
        public MonitorModelVersion Model { get; }
        public bool FirmwareUnknown { get; }
        public bool HardwareUnknown { get; }
        public UtcTime Epoch { get; }
    }
}
