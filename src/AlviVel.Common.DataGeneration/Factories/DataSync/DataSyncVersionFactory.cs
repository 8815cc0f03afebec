/*
 * Provides DataSyncVersion values for the Android, iOS and test platforms, each built on every
 * read by the shared Create helper.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Testing;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support.AppVersioning;
using SemVersion;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    public static class DataSyncVersionFactory
    {
        public static DataSyncVersion Android
        {
            get => Create(ApplicationPlatform.Android);
        }
        
        public static DataSyncVersion Ios
        {
            get => Create(ApplicationPlatform.Ios);
        }

        public static DataSyncVersion Test
        {
            get => Create(ApplicationPlatform.Test);
        }
        
        /// <summary>
        /// All three share the test device version and semantic version 2.0.0. Only the platform
        /// passed to TestRuntimeVersion differs, so comparisons between them isolate the platform.
        /// </summary>
        private static DataSyncVersion Create(ApplicationPlatform platform)
        {
            return new DataSyncVersion(new AppInformation(
                DeviceVersionFactory.TestDeviceVersion,
                new TestRuntimeVersion(platform),
                new SemanticVersion(2, 0, 0)));
        }
    }
}
