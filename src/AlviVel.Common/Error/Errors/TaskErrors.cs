/*
 * Holds the single shared definition for a cancelled task.
 */
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    public static class TaskErrors
    {
        public static ErrorDefinition Cancelled = E.Define("Cancelled", "A task was cancelled");
    }
}
