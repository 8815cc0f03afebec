/*
 * Builds AppInformation for tests from the test device version, a TestRuntimeVersion and version
 * 1.0.0 with the prerelease label develop and no build metadata.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.AppVersioning;
using SemVersion;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
	public class AppInformationFactory
	{
		public static AppInformation TestAppInformation()
		{
			return new AppInformation(
				DeviceVersionFactory.TestDeviceVersion,
				new Common.DataGeneration.Testing.TestRuntimeVersion(),
				new SemanticVersion(1, 0, 0, "develop", ""));
		}

		public static AppInformation TestAppInformation(SemanticVersion appVersion)
		{
			// Differs from the parameterless overload only in the runtime version, which takes the
			// given app version.
			return new AppInformation(
				DeviceVersionFactory.TestDeviceVersion,
				new Common.DataGeneration.Testing.TestRuntimeVersion(appVersion),
				new SemanticVersion(1, 0, 0, "develop", ""));
		}
	}
}
