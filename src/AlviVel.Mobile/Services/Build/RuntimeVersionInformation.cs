/*
 * Adapts build information to the runtime version contract. The platform is fixed when the object
 * is built, the internal version is the raw build number, and the release version is the build
 * name parsed as a semantic version.
 */
#region

using System;
using AlviVel.Common.DataSync;
using AlviVel.Common.Shared.Platform;
using AlviVel.Mobile.Helpers;
using SemVersion;

#endregion

namespace AlviVel.Mobile.Services.Build
{
    public class RuntimeVersionInformation : IRuntimeVersion

    {
        private readonly IBuildInformation _buildInformation;

        public RuntimeVersionInformation(IBuildInformation buildInformation, ApplicationPlatform platform)
        {
            Platform = platform;
            _buildInformation = buildInformation;
        }

        public ApplicationPlatform Platform { get; }

        public int GetInternalVersion()
        {
            return _buildInformation.GetBuildNumber();
        }

        public SemanticVersion GetReleaseVersion()
        {
            return SemanticVersion.Parse(_buildInformation.GetBuildName());
        }
    }
}
