/*
 * Shared error definitions for API failures, each created once when the class initialises, by
 * E.Define from a short name and a message; callers compare results against these fields.
 */
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    public static class ApiErrors
    {
        /// <summary>
        /// The message points callers to the identity refresh-token call.
        /// </summary>
        public static ErrorDefinition AccessTokenExpired =
            E.Define("AccessTokenExpired", "The access token has expired. Call refresh token in identity");

        /// <summary>
        /// Covers an object id that already exists on the service, not a general creation failure.
        /// </summary>
        public static ErrorDefinition UnableToCreate =
            E.Define("UnableToCreate", "The object id already exists service side");

        public static ErrorDefinition IdNotFound =
            E.Define("IdNotFound", "The requests object doesn't exisit service side");

        public static ErrorDefinition PhotoNotFound =
            E.Define("PhotoNotFound", "The request object is not stored service side");

        public static ErrorDefinition UserNotAuthorised =
            E.Define("UserNotAuthorised", "The user is not authorised on the request endpoint");
        
        public static ErrorDefinition UserForbidden =
            E.Define("UserForbidden", "The user is forbidden on the request endpoint");

        public static ErrorDefinition ApiUnavailable =
            E.Define("ApiUnavailable", "The api is not available");

        public static ErrorDefinition ApiTimeout =
            E.Define("ApiTimeout", "The request to the api timed out");
    }
}
