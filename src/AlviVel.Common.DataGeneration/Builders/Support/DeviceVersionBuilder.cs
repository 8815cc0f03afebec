/*
 * Builds a DeviceVersion from an ApplicationPlatform, a device model string and an
 * operating-system version string, stored by chained With calls and passed to the constructor by
 * Build.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class DeviceVersionBuilder : IBuilder<DeviceVersion>
    {
        private ApplicationPlatform _platform;
        private string _deviceModel;
        private string _operatingSystemVersion;

        public DeviceVersionBuilder WithPlatform(ApplicationPlatform platform)
        {
            _platform = platform;
            return this;
        }

        public DeviceVersionBuilder WithDeviceModel(string deviceModel)
        {
            _deviceModel = deviceModel;
            return this;
        }

        public DeviceVersionBuilder WithOperatingSystemVersion(string operatingSystemVersion)
        {
            _operatingSystemVersion = operatingSystemVersion;
            return this;
        }

        public DeviceVersion Build()
        {
            // Model and operating-system version are both strings, so their order here must match
            // the constructor. When unset, each is null and the platform keeps its type's default.
            return new DeviceVersion(_platform, _deviceModel, _operatingSystemVersion);
        }
    }
}
