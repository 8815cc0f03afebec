/*
 * Gives a default legacy Monitor and a preset builder with fixed keys, address, versions and
 * dates.
 */
namespace AlviVel.Common.DataGeneration.Factories.Legacy
{
    using System;
    using Builders.Legacy;
    using Common.Legacy.DTO;
    using Common.Legacy.Enums;
    using Common.Shared.Enums;
    using Common.Time;

    public static class LegacyDogMonitorFactory
    {
        public static Monitor Default => CreateBuilder().Build();

        /// <summary>
        /// Every value is a constant apart from the Guid, so tests can compare fields other than
        /// the id against these literals. The model is Waggle2 and the monitor type is
        /// WifiCellular.
        /// </summary>
        public static LegacyDogMonitorBuilder CreateBuilder()
        {
            return new LegacyDogMonitorBuilder()
                .WithConnectionKey("AFAFAFAFAFAF")
                .WithEpoch(new UtcTime(new Date(2018, 1, 15), new TimeOfDay(12, 0, 0)))
                .WithIeeeAddress("FA:FA:FA:FA:FA:FA")
                .WithIotHubConnectionKey("ASDF")
                .WithId(Guid.NewGuid())
                .WithCreatedAt(new UtcTime(new Date(2018, 1, 1), new TimeOfDay(12, 0, 0)))
                .WithLastModified(new UtcTime(new Date(2018, 2, 2), new TimeOfDay(12, 0, 0)))
                .WithModel(MonitorModelVersion.Waggle2)
                .WithFirmwareVersion("0.04")
                .WithHardwareVersion("3.00")
                .WithBatteryVoltage(3210)
                .WithMonitorType(MonitorType.WifiCellular);
        }
    }
}
