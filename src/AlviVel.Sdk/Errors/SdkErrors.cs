/*
 * Defines the SDK's own error for the case of no internet connectivity, alongside the legacy API
 * errors.
 */
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Sdk.Errors
{
    public static class SdkErrors
    {
        public static ErrorDefinition NotConnected = E.Define("NotConnected", "No connectivity to the internet.");
    }
}
