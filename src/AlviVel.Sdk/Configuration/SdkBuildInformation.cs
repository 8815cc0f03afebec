using System.IO;
using AlviVel.Common.Shared.Serialisation;
using SemVersion;

namespace AlviVel.Sdk.Configuration
{
    /// <summary>
    /// Reads the package version from a JSON resource embedded next to the ValvoLiodk type.
    /// </summary>
    internal static class SdkBuildInformation
    {
        internal static SemanticVersion PackageVersion
        {
            get
            {
                // A new serialiser and a fresh read happen on every property access; nothing is
                // cached.
                var serialiser = new CustomNewtonsoftSerialisation();

                var sourceNamespace = typeof(ValvoLiodk);
                // The resource name must match the namespace of ValvoLiodk plus
                // ".sdkversion.json", or the stream comes back null.
                var resourceName = sourceNamespace.Namespace + ".sdkversion.json";
                using(var VersionDataStream = sourceNamespace.Assembly.GetManifestResourceStream(resourceName))
                using (var VersionDataReader = new StreamReader(VersionDataStream))
                {
                    return serialiser.Deserialise<SemanticVersion>(VersionDataReader.ReadToEnd());
                }
            }
        }
    }
}
