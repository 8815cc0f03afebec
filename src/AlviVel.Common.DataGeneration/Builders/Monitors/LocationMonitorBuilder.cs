/*
 * Assembles a LocationMonitor from thirteen values: identity and version, several optional status
 * parts wrapped in Maybe (battery, last position, contact timings, lost-contact settings and last
 * activity time), GPS synchronisation state, signal strength, phone-home cadence, live-tracking
 * reason, a communication id and a serial number. BatteryInfoBuilder, GeoPointBuilder,
 * ContactTimingsBuilder and LostContactInfoBuilder can supply the Maybe-wrapped parts. The With
 * methods can be called in any order, and Build then passes everything to the constructor in its
 * own fixed order.
 */
using System;
using AlviVel.Common.Evolution;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Builders.Monitors
{
    public class LocationMonitorBuilder : IBuilder<LocationMonitor>
    {
        private Guid _id;
        private MonitorVersion _monitorVersion;
        private Maybe<BatteryInfo> _batteryInfo;
        private Maybe<GeoPoint> _lastKnownPosition;
        /// <summary>
        /// GPS state, signal strength, cadence and tracking reason are not Maybe-wrapped; when
        /// unset, they take their types' default values.
        /// </summary>
        private GpsSynchronisationState _gpsSynchronisationState;
        private Maybe<ContactTimings> _contactTimings;
        private SignalStrength _signalStrength;
        private Maybe<LostContactInfo> _lostContactInfo;
        private Maybe<UtcTime> _lastActivityTime;
        private PhoneHomeCadence _phoneHomeCadence;
        /// <summary>
        /// An unset communication id stays 0 and an unset serial number stays null, and neither is
        /// checked here.
        /// </summary>
        private int _communicationId;
        private string _serialNumber;
        private LiveTrackingReason _liveTrackingReason;

        public LocationMonitorBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public LocationMonitorBuilder WithMonitorVersion(MonitorVersion monitorVersion)
        {
            _monitorVersion = monitorVersion;
            return this;
        }

        public LocationMonitorBuilder WithBatteryInfo(Maybe<BatteryInfo> batteryInfo)
        {
            _batteryInfo = batteryInfo;
            return this;
        }

        public LocationMonitorBuilder WithLastKnownPosition(Maybe<GeoPoint> lastKnownPosition)
        {
            _lastKnownPosition = lastKnownPosition;
            return this;
        }

        public LocationMonitorBuilder WithGpsSynchronisationState(GpsSynchronisationState gpsSynchronisationState)
        {
            _gpsSynchronisationState = gpsSynchronisationState;
            return this;
        }

        public LocationMonitorBuilder WithContactTimings(Maybe<ContactTimings> contactTimings)
        {
            _contactTimings = contactTimings;
            return this;
        }

        public LocationMonitorBuilder WithSignalStrength(SignalStrength signalStrength)
        {
            _signalStrength = signalStrength;
            return this;
        }

        public LocationMonitorBuilder WithLostContactInfo(Maybe<LostContactInfo> lostContactInfo)
        {
            _lostContactInfo = lostContactInfo;
            return this;
        }

        public LocationMonitorBuilder WithLastActivityTime(Maybe<UtcTime> lastActivityTime)
        {
            _lastActivityTime = lastActivityTime;
            return this;
        }

        /// <summary>
        /// Declared before WithPhoneHomeCadence, but in the Build call the live-tracking reason is
        /// the last argument.
        /// </summary>
        public LocationMonitorBuilder WithLiveTrackingReason(LiveTrackingReason liveTrackingReason)
        {
            _liveTrackingReason = liveTrackingReason;
            return this;
        }

        public LocationMonitorBuilder WithPhoneHomeCadence(PhoneHomeCadence phoneHomeCadence)
        {
            _phoneHomeCadence = phoneHomeCadence;
            return this;
        }

        public LocationMonitorBuilder WithCommunicationId(int communicationId)
        {
            _communicationId = communicationId;
            return this;
        }

        public LocationMonitorBuilder WithSerialNumber(string serialNumber)
        {
            _serialNumber = serialNumber;
            return this;
        }

        public LocationMonitor Build()
        {
            // The argument order differs from the field order: communication id and serial number
            // come before phone-home cadence and live-tracking reason, so any new parameter must
            // go at the matching constructor position.
            return new LocationMonitor(_id, _monitorVersion, _batteryInfo, _lastKnownPosition, _gpsSynchronisationState, _contactTimings, _signalStrength, _lostContactInfo, _lastActivityTime, _communicationId, _serialNumber, _phoneHomeCadence, _liveTrackingReason);
        }
    }
}
