/*
 * Reports the SDK's semantic version and whether given app information requires a forced upgrade.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support.AppVersioning;
using SemVersion;

namespace AlviVel.Sdk.Parts
{
    public interface IVersionSdkPart
    {
        Task<bool> ForceAppUpgrade(AppInformation appInformation);
        SemanticVersion SdkVersion { get; }
    }
}
