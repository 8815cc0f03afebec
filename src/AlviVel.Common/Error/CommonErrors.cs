/*
 * Declares the shared error definitions for caught exceptions, one for unhandled and one for
 * handled, each built from its own name and a fixed message.
 */
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error
{
    public static class CommonErrors
    {
        public static readonly ErrorDefinition UnhandledException = E.Define(nameof(UnhandledException),
            "An unhandled exception has been caught");

        public static readonly ErrorDefinition HandledException = E.Define(nameof(HandledException),
            "A handled exception has been caught");
    }
}
