/*
 * Holds the error definition for a requested storage table not found.
 */
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    public class StorageErrors
    {
        public static ErrorDefinition TableNotFound =
            E.Define("TableNotFound", "The requested table was not found");
    }
}
