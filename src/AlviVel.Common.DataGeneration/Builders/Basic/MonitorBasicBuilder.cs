/*
 * Builds a MonitorBasic from nine fields. These are two ConnectionKey values, an epoch UtcTime, an
 * IeeeAddress, a MonitorVersion, an optional battery voltage, and the usual id and timestamps.
 * Each With method stores its argument and returns the builder, and Build copies every field into
 * a new object each time it runs.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = MonitorBasic;
    using Time = AlviVel.Common.Time;
    
	public class MonitorBasicBuilder : IBuilder<BasicType>
	{
		private ConnectionKey _connectionKey;
		/// <summary>
		/// Has the same ConnectionKey type as _connectionKey, so the two setters accept
		/// interchangeable values, and passing them in swapped order still compiles.
		/// </summary>
		private ConnectionKey _iotHubSymmetricKey;
		/// <summary>
		/// Time is qualified here because the type is reached through the AlviVel.Common namespace
		/// rather than a using directive.
		/// </summary>
		private Time.UtcTime _epoch;
		private IeeeAddress _ieeeAddress;
		private MonitorVersion _version;
		/// <summary>
		/// Optional, so a monitor can be built with no battery voltage.
		/// </summary>
		private Maybe<Voltage> _batteryVoltage;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public MonitorBasicBuilder WithConnectionKey(ConnectionKey connectionKey)
		{
			_connectionKey = connectionKey;
			return this;
		}

		public MonitorBasicBuilder WithIotHubSymmetricKey(ConnectionKey iotHubSymmetricKey)
		{
			_iotHubSymmetricKey = iotHubSymmetricKey;
			return this;
		}

		public MonitorBasicBuilder WithEpoch(Time.UtcTime epoch)
		{
			_epoch = epoch;
			return this;
		}

		public MonitorBasicBuilder WithIeeeAddress(IeeeAddress ieeeAddress)
		{
			_ieeeAddress = ieeeAddress;
			return this;
		}

		public MonitorBasicBuilder WithVersion(MonitorVersion version)
		{
			_version = version;
			return this;
		}

		public MonitorBasicBuilder WithBatteryVoltage(Maybe<Voltage> batteryVoltage)
		{
			_batteryVoltage = batteryVoltage;
			return this;
		}

		public MonitorBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public MonitorBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public MonitorBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		/// <summary>
		/// Keys and other values go into the new object exactly as stored, with no generation or
		/// checking here.
		/// </summary>
		public BasicType Build()
		{
			return new BasicType
			{
				ConnectionKey = _connectionKey,
				IotHubSymmetricKey = _iotHubSymmetricKey,
				Epoch = _epoch,
				IeeeAddress = _ieeeAddress,
				Version = _version,
				BatteryVoltage = _batteryVoltage,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
