/*
 * Carries a monitor's two connection keys, epoch time, IEEE address, version and optional battery
 * voltage as a serializable basic object. GetObjectData writes each of the six properties to
 * SerializationInfo under its own property name and then lets BasicObject add its values. The
 * private constructor first rebuilds the base part from the same SerializationInfo and then reads
 * the six values back under those names. Keeping the two name lists in step is what lets a round
 * trip restore every property.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.NullGuard;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("MonitorBasic")]
    public class MonitorBasic : BasicObject
    {
        public MonitorBasic(){}

        /// <summary>
        /// Private, so code outside the class builds monitors with the parameterless constructor,
        /// while formatters reach this one by reflection. Chaining to base(info, context) lets
        /// BasicObject restore its own entries before this class reads its six.
        /// </summary>
        private MonitorBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ConnectionKey = info.GetValue<ConnectionKey>(nameof(ConnectionKey));
            IotHubSymmetricKey = info.GetValue<ConnectionKey>(nameof(IotHubSymmetricKey));
            Epoch = info.GetValue<UtcTime>(nameof(Epoch));
            IeeeAddress = info.GetValue<IeeeAddress>(nameof(IeeeAddress));
            Version = info.GetValue<MonitorVersion>(nameof(Version));
            BatteryVoltage = info.GetValue<Voltage>(nameof(BatteryVoltage)).ToMaybe();
        }

        [AllowNull]
        private ConnectionKey connectionKey;

        public virtual ConnectionKey ConnectionKey
        {
            get => connectionKey;
            set => connectionKey = value;
        }

        [AllowNull]
        private ConnectionKey iotHubSymmetricKey;

        public virtual ConnectionKey IotHubSymmetricKey
        {
            get => iotHubSymmetricKey;
            set => iotHubSymmetricKey = value;
        }

        [AllowNull]
        private UtcTime epoch;

        public virtual UtcTime Epoch
        {
            get => epoch;
            set => epoch = value;
        }

        [AllowNull]
        private IeeeAddress ieeeAddress;

        public virtual IeeeAddress IeeeAddress
        {
            get => ieeeAddress;
            set => ieeeAddress = value;
        }

        [AllowNull]
        private MonitorVersion version;

        public virtual MonitorVersion Version
        {
            get => version;
            set => version = value;
        }

        [AllowNull]
        private Maybe<Voltage> batteryVoltage;

        public virtual Maybe<Voltage> BatteryVoltage
        {
            get => batteryVoltage;
            set => batteryVoltage = value;
        }

        /// <summary>
        /// Sealed, so no subclass can add entries of its own here. Each name passed to AddValue
        /// must differ from the names the base class adds, because SerializationInfo throws when
        /// the same name is added twice.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ConnectionKey), ConnectionKey);
            info.AddValue(nameof(IotHubSymmetricKey), IotHubSymmetricKey);
            info.AddValue(nameof(Epoch), Epoch);
            info.AddValue(nameof(IeeeAddress), IeeeAddress);
            info.AddValue(nameof(Version), Version);
            info.AddValue(nameof(BatteryVoltage), BatteryVoltage);

            base.GetObjectData(info, context);
        }
    }
}
