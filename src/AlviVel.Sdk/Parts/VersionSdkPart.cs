/*
 * Checks whether the running app must be upgraded and reports the SDK's own package version. The
 * upgrade check builds a client secret for the service audience and passes it with the app
 * information to the data API.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Authentication;
using AlviVel.Common.Support.AppVersioning;
using AlviVel.Sdk.Configuration;
using AlviVel.Common.DataSync;
using NullGuard;
using SemVersion;

namespace AlviVel.Sdk.Parts
{
    /// <summary>
    /// The Version SDK part
    /// </summary>
    public class VersionSdkPart :
        IVersionSdkPart
    {
        private readonly IDataApi _dataApi;
        private readonly IClientSecretToken _clientSecretToken;

        public VersionSdkPart(
            IDataApi dataApi,
            IClientSecretToken clientSecretToken)
        {
            _dataApi = dataApi ?? throw new ArgumentNullException(nameof(dataApi));
            _clientSecretToken = clientSecretToken ?? throw new ArgumentNullException(nameof(clientSecretToken));

        }

        public async Task<bool> ForceAppUpgrade(AppInformation appInformation)
        {
            // A new client secret is created on every call rather than cached in a field.
            var clientSecret = _clientSecretToken.Create(IdentitySettings.ValvoLioerviceAudience);
            return await _dataApi.CheckAppUpgrade(appInformation, clientSecret);
        }

        /// <summary>
        /// Read from static build information, so it is the same for every instance; a null package
        /// version surfaces as an InvalidOperationException.
        /// </summary>
        public SemanticVersion SdkVersion
            => SdkBuildInformation.PackageVersion ?? throw new InvalidOperationException("[NullGuard] Return value of property 'SemVersion.SemanticVersion AlviVel.Sdk.Parts.VersionSdkPart::SdkVersion()' is null.");
    }
}
