/*
 * Creates LocationMonitor test data: CreateBuilder gives a V4 monitor with a new id and GUID
 * serial number, communication id 12345, zero signal strength and every optional part set to
 * Nothing; the other members change one field or add the parts tied to pairing or lost contact.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Monitors;
using AlviVel.Common.DataGeneration.Factories.Location;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Monitors
{
	public static class LocationMonitorFactory
	{
		public static LocationMonitor Default => CreateBuilder().Build();

		public static LocationMonitor WithId(Guid id)
		{
			return CreateBuilder()
				.WithId(id)
				.Build();
		}

		public static LocationMonitor WithCommunicationId(int communicationId)
		{
			return CreateBuilder()
				.WithCommunicationId(communicationId)
				.Build();
		}

		public static LocationMonitor WithSerialNumber(string serialNumber)
		{
			return CreateBuilder()
				.WithSerialNumber(serialNumber)
				.Build();
		}

		/// <summary>
		/// Returns Default, whose battery info and contact timings are both Nothing.
		/// </summary>
		public static LocationMonitor ThatHasNotYetPaired()
		{
			return Default;
		}

		public static LocationMonitor ThatHasPaired()
		{
			// Fills the battery info and contact timings that CreateBuilder leaves as Nothing.
			return CreateBuilder()
				.WithBatteryInfo(new BatteryInfo(true, 0.50).ToMaybe())
				.WithContactTimings(ContactTimingsFactory.Default.ToMaybe())
				.Build();
		}
		
		public static LocationMonitor ThatHasLostContact()
		{
			// Only the lost-contact info is set, with 1 for each of its four constructor
			// arguments; everything else stays as in Default.
			return CreateBuilder()
				.WithLostContactInfo(new LostContactInfo(1, 1, 1, 1).ToMaybe())
				.Build();
		}

		public static LocationMonitorBuilder CreateBuilder()
		{
			return new LocationMonitorBuilder()
				.WithId(Guid.NewGuid())
				.WithCommunicationId(12345)
				.WithSerialNumber(Guid.NewGuid().ToString())
				.WithMonitorVersion(MonitorVersionFactory.V4)
				.WithBatteryInfo(Maybe<BatteryInfo>.Nothing)
				.WithLastKnownPosition(Maybe<GeoPoint>.Nothing)
				.WithContactTimings(Maybe<ContactTimings>.Nothing)
				.WithLastActivityTime(Maybe<UtcTime>.Nothing)
				.WithSignalStrength(SignalStrength.Zero)
				.WithLostContactInfo(Maybe<LostContactInfo>.Nothing);
		}
	}
}
