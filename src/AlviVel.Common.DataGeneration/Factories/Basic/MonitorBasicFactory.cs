/*
 * Produces MonitorBasic test values from one shared starting builder. CreateBuilder fills every
 * field with test defaults and version Unknown. V1Monitor and V2Monitor take that builder and
 * replace only the version before Build. Callers can also use CreateBuilder directly to change
 * other fields before building.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders.Basic;
using AlviVel.Common.DataGeneration.Factories.DataTransfer;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.DataGeneration.Factories.UnitOfMeasure;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;



namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class MonitorBasicFactory
    {
        public static MonitorBasic V2Monitor => 
            CreateBuilder()
                .WithVersion(MonitorVersionFactory.V2)
                .Build();

        public static MonitorBasic V1Monitor => 
            CreateBuilder()
                .WithVersion(MonitorVersionFactory.V1)
                .Build();

        public static MonitorBasicBuilder CreateBuilder()
        {
            // Version starts as Unknown, so a builder used directly, without V1Monitor or
            // V2Monitor, yields a monitor of unknown version. The same ConnectionKeyFactory.Test
            // value fills both the connection key and the IoT hub symmetric key. Battery voltage
            // is present via ToMaybe.
            return new MonitorBasicBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithEpoch(UtcTimeFactory.AnHourAgo)
                .WithConnectionKey(ConnectionKeyFactory.Test)
                .WithIeeeAddress(new IeeeAddress("00:00:00:00:00:00"))
                .WithIotHubSymmetricKey(ConnectionKeyFactory.Test)
                .WithVersion(MonitorVersion.Unknown)
                .WithEpoch(UtcTimeFactory.AnHourAgo)
                .WithBatteryVoltage(VoltageFactory.StandardFullMonitorBattery.ToMaybe());
        }
    }
}
