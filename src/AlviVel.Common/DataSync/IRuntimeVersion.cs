/*
 * Reports the running platform, an internal integer version, and a semantic release version.
 */
using AlviVel.Common.Shared.Platform;
using SemVersion;

namespace AlviVel.Common.DataSync
{
    public interface IRuntimeVersion
    {
        ApplicationPlatform Platform { get; }

        int GetInternalVersion();

        SemanticVersion GetReleaseVersion();
    }
}
