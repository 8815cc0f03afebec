/*
 * Carries a monitor's reported state: battery, position, GPS sync state, contact timings, signal
 * strength, lost-contact details and last activity time, plus its communication id, serial number,
 * phone-home cadence and live-tracking reason. Optional values are Maybe wrappers that must
 * themselves be non-null. Every property is fixed at construction except LostContactInfo, which
 * can be replaced later through its setter.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Location;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Monitors
{
    public class LocationMonitor : RecognisedMonitor
    {
        private readonly string _serialNumber;
        private readonly Maybe<BatteryInfo> _batteryInfo;
        private readonly Maybe<GeoPoint> _lastKnownPosition;
        private readonly Maybe<ContactTimings> _contactTimings;
        /// <summary>
        /// Not readonly because LostContactInfo has a setter; every other field is readonly.
        /// </summary>
        private Maybe<LostContactInfo> _lostContactInfo;
        private readonly Maybe<UtcTime> _lastActivityTime;

        /// <summary>
        /// Json.NET deserialises through this constructor by parameter name. Each Maybe and the
        /// serial number must be non-null, though an empty serial number still passes;
        /// gpsSynchronisationState, signalStrength, communicationId, phoneHomeCadence and
        /// liveTrackingReason are stored without checks.
        /// </summary>
        [JsonConstructor]
        public LocationMonitor(
            Guid id,
            MonitorVersion monitorVersion,
            Maybe<BatteryInfo> batteryInfo,
            Maybe<GeoPoint> lastKnownPosition,
            GpsSynchronisationState gpsSynchronisationState,
            Maybe<ContactTimings> contactTimings,
            SignalStrength signalStrength,
            Maybe<LostContactInfo> lostContactInfo,
            Maybe<UtcTime> lastActivityTime,
            int communicationId,
            string serialNumber,
            PhoneHomeCadence phoneHomeCadence,
            LiveTrackingReason liveTrackingReason)
            : base(id, monitorVersion)
        {
            if (monitorVersion == null)
            {
                throw new ArgumentNullException(nameof(monitorVersion));
            }

            if (batteryInfo == null)
            {
                throw new ArgumentNullException(nameof(batteryInfo));
            }

            if (lastKnownPosition == null)
            {
                throw new ArgumentNullException(nameof(lastKnownPosition));
            }

            if (contactTimings == null)
            {
                throw new ArgumentNullException(nameof(contactTimings));
            }

            if (lostContactInfo == null)
            {
                throw new ArgumentNullException(nameof(lostContactInfo));
            }

            if (lastActivityTime == null)
            {
                throw new ArgumentNullException(nameof(lastActivityTime));
            }
            
            if (serialNumber == null)
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }

            CommunicationId = communicationId;
            _serialNumber = serialNumber;
            _batteryInfo = batteryInfo;
            _lastKnownPosition = lastKnownPosition;
            GpsSynchronisationState = gpsSynchronisationState;
            _contactTimings = contactTimings;
            SignalStrength = signalStrength;
            // Goes through the setter, not the field; null was already rejected above under the
            // parameter name lostContactInfo, whereas the setter would report it as value.
            LostContactInfo = lostContactInfo;
            _lastActivityTime = lastActivityTime;
            PhoneHomeCadence = phoneHomeCadence;
            LiveTrackingReason = liveTrackingReason;
        }

        public int CommunicationId { get; }

        public string SerialNumber => _serialNumber;

        public Maybe<BatteryInfo> BatteryInfo => _batteryInfo;

        public Maybe<GeoPoint> LastKnownPosition => _lastKnownPosition;

        public GpsSynchronisationState GpsSynchronisationState { get; }

        public Maybe<ContactTimings> ContactTimings => _contactTimings;

        public SignalStrength SignalStrength { get; }

        public Maybe<LostContactInfo> LostContactInfo
        {
            get => _lostContactInfo;
            // Replacing the lost-contact details is allowed after construction, but null is
            // rejected, so clearing them means assigning Maybe.Nothing.
            set => _lostContactInfo = value ?? throw new ArgumentNullException(nameof(value));
        }

        public Maybe<UtcTime> LastActivityTime => _lastActivityTime;

        public PhoneHomeCadence PhoneHomeCadence { get; }

        public LiveTrackingReason LiveTrackingReason { get; }
    }
}
