/*
 * Builds Monitor test values. CreateBuilder fills the id, stamps from an hour ago, the epoch, the
 * keys, an all-zero IEEE address, Unknown version and a full battery voltage. The V1, V2 and V3
 * properties replace only the version.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.DataGeneration.Factories.UnitOfMeasure;
using AlviVel.Common.Domain;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class MonitorFactory
    {
        /// <summary>
        /// Shared by every monitor built here. It serves as both the connection key and the IoT Hub
        /// symmetric key.
        /// </summary>
        static readonly ConnectionKey DefaultConnectionKey = ConnectionKey.From("DefaultConnectionKey");

        public static Monitor V2Monitor => CreateBuilder().WithVersion(MonitorVersionFactory.V2).Build();

        public static Monitor V1Monitor => CreateBuilder().WithVersion(MonitorVersionFactory.V1).Build();

        public static Monitor V3Monitor => CreateBuilder().WithVersion(MonitorVersionFactory.V3).Build();

        /// <summary>
        /// Each call gives a new Guid, so monitors from separate calls differ only by id unless a
        /// version or field is overridden.
        /// </summary>
        public static MonitorBuilder CreateBuilder()
        {
            return new MonitorBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithEpoch(UtcTimeFactory.AnHourAgo)
                .WithConnectionKey(DefaultConnectionKey)
                .WithIeeeAddress(new IeeeAddress("00:00:00:00:00:00"))
                .WithIotHubSymmetricKey(DefaultConnectionKey)
                .WithVersion(MonitorVersion.Unknown)
                .WithEpoch(UtcTimeFactory.AnHourAgo)
                .WithBatteryVoltage(VoltageFactory.StandardFullMonitorBattery.ToMaybe());
        }
    };
}
