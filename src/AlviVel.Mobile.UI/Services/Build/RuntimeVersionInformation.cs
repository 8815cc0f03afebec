/*
 * Reports the running app's version: the build number from IBuildInformation serves as the
 * internal version, the build name is parsed into a SemanticVersion on every call, and the
 * platform is fixed at construction.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.Shared.Platform;
using SemVersion;

namespace AlviVel.Mobile.UI.Services.Build
{
    public class RuntimeVersionInformation : IRuntimeVersion
    {
        private readonly IBuildInformation _buildInformation;

        public RuntimeVersionInformation(IBuildInformation buildInformation, ApplicationPlatform platform)
        {
            Platform = platform;
            _buildInformation = buildInformation;
        }

        public int GetInternalVersion() => _buildInformation.GetBuildNumber();

        public SemanticVersion GetReleaseVersion()
        {
            var buildName = _buildInformation.GetBuildName();
            return SemanticVersion.Parse(buildName);
        }

        public ApplicationPlatform Platform { get; }
    }
}
