/*
 * Makes a new Android DeviceVersion for tests on each access, using fixed strings.
 */
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
    public class DeviceVersionFactory
    {
        public static DeviceVersion TestDeviceVersion => new DeviceVersion(ApplicationPlatform.Android, "samsung", "12.0.0");
	}
}
