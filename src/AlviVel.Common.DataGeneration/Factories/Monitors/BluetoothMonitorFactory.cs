/*
 * Creates BluetoothMonitor test data: CreateBuilder gives a V3 monitor with a new id, an epoch an
 * hour ago, an all-zero IEEE address, the shared connection key and a standard full battery
 * voltage; the named version properties override only the monitor version.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Monitors;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.UnitOfMeasure;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Monitors
{
    public static class BluetoothMonitorFactory
    {
        /// <summary>
        /// One ConnectionKey shared by every monitor this factory builds, used for both the
        /// connection key and the IoT Hub symmetric key.
        /// </summary>
        private static readonly ConnectionKey DefaultConnectionKey = ConnectionKey.From("DefaultConnectionKey");
        
        /// <summary>
        /// Matches V3Monitor apart from the random id, since V3 is already the builder's default
        /// version.
        /// </summary>
        public static BluetoothMonitor Default => CreateBuilder().Build();
        public static BluetoothMonitor V2Monitor => CreateBuilder().WithMonitorVersion(MonitorVersionFactory.V2).Build();
        public static BluetoothMonitor V1Monitor => CreateBuilder().WithMonitorVersion(MonitorVersionFactory.V1).Build();
        public static BluetoothMonitor V3Monitor => CreateBuilder().WithMonitorVersion(MonitorVersionFactory.V3).Build();

        public static BluetoothMonitorBuilder CreateBuilder()
        {
            return new BluetoothMonitorBuilder()
                .WithId(Guid.NewGuid())
                .WithMonitorVersion(MonitorVersionFactory.V3)
                .WithEpoch(UtcTimeFactory.AnHourAgo)
                .WithConnectionKey(DefaultConnectionKey)
                .WithIeeeAddress(new IeeeAddress("00:00:00:00:00:00"))
                .WithIotHubSymmetricKey(DefaultConnectionKey)
                .WithEpoch(UtcTimeFactory.AnHourAgo)
                .WithBatteryVoltage(VoltageFactory.StandardFullMonitorBattery.ToMaybe());
        }
    }
}
