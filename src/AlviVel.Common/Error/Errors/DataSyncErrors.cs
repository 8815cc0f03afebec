/*
 * Holds the error definition used when syncing data upstream fails.
 */
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    public static class DataSyncErrors
    {
        public static ErrorDefinition UpstreamSyncFailed =
            E.Define("UpstreamSyncFailed", "Unable to sync data upstream.");
    }
}
