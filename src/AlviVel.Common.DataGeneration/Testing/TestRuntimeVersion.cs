/*
 * A fixed IRuntimeVersion for tests whose internal version is always 1. Each constructor sets at
 * most one of platform or release version. Otherwise the release version stays at 1.0.0 from its
 * field initialiser, and the platform stays at its default value.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.Shared.Platform;
using SemVersion;

namespace AlviVel.Common.DataGeneration.Testing
{
    public class TestRuntimeVersion : IRuntimeVersion
    {
        private readonly ApplicationPlatform _applicationPlatform;

        public ApplicationPlatform Platform
        {
            get { return _applicationPlatform; }
        }

        private readonly SemanticVersion _appReleaseversion = new SemanticVersion(1, 0, 0);

        public TestRuntimeVersion()
        {
        }

        public TestRuntimeVersion(ApplicationPlatform applicationPlatform)
        {
            _applicationPlatform = applicationPlatform;
        }

        public TestRuntimeVersion(SemanticVersion appReleaseversion)
        {
            _appReleaseversion = appReleaseversion;
        }

        public int GetInternalVersion()
        {
            return 1;
        }

        public SemanticVersion GetReleaseVersion()
        {
            return _appReleaseversion;
        }
    }
}
