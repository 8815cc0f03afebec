/*
 * Client-side error definitions, created once at class initialisation, plus a lookup that classes
 * some of them as transient.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    /// <summary>
    /// Errors that would occur in a client
    /// </summary>
    /// <example>
    /// Called in HttpHandler, mapping to http codes
    /// Timeouts because we defined our own Timeout policy, vs. from the server response
    /// </example>
    public static class ClientErrors
    {
        public static readonly ErrorDefinition Timeout =
            E.Define("Timeout", "Client timed out before reciving response");

        public static readonly ErrorDefinition NotAuthorised =
            E.Define("NotAuthorised", "The client is not authorised to use the endpoint");

        public static readonly ErrorDefinition NoConnection =
            E.Define("NoConnection", "There is no connection availble to communicate with the service");
        
        public static readonly ErrorDefinition Transient =
            E.Define("Transient", "A transient expception was caught");

        public static readonly ErrorDefinition TaskExplicitlyCancelled =
            E.Define("TaskExplicitlyCancelled", "Task was explicitly cancelled");
        
        public static readonly ErrorDefinition BadRequest =
            E.Define("BadRequest", "A bad request was made to the requested endpoint");
        
        public static readonly ErrorDefinition SuccessNotIndicated =
            E.Define("SuccessNotIndicated", "The response code of the request did not indicate success.");

        /// <summary>
        /// Static initialisers run in textual order, so this set must stay below the definitions it
        /// lists; placed above them it would hold nulls. Its members are NoConnection, Timeout and
        /// Transient, and the set ignores a repeated entry.
        /// </summary>
        private static readonly ISet<ErrorDefinition> TransientErrors = new HashSet<ErrorDefinition>
        {
            NoConnection,
            Timeout,
            Transient,
            Timeout
        };

        /// <summary>
        /// Membership uses ErrorDefinition's own equality and hash; NotAuthorised, BadRequest,
        /// TaskExplicitlyCancelled and SuccessNotIndicated return false.
        /// </summary>
        public static bool IsTransient(ErrorDefinition errorDefinition) => TransientErrors.Contains(errorDefinition);
    }
}
