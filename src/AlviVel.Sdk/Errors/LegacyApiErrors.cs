/*
 * Maps legacy API codes to SDK error definitions. TryParse looks a code up in a private table
 * built from the public definitions declared above it, and reports whether the code is one of the
 * mapped cases.
 */
using System.Collections.Generic;
using AlviVel.Common.Error;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Shared.Error;
using AlviVel.Maybe;

namespace AlviVel.Sdk.Errors
{
    public static class LegacyApiErrors
    {
        public static  bool TryParse(ApiCode code, out Maybe<ErrorDefinition> errorDefinition)
        {
            // The out value is wrapped whether or not the lookup hits, so callers should branch on
            // the returned bool; any ApiCode not listed in the table gives false.
            var result = NonExceptionalLegacyErrors.TryGetValue(code, out var error);
            errorDefinition = error.ToMaybe();
            return result;
        }

        public static ErrorDefinition AccessTokenExpired = E.Define("AccessTokenExpired", "The access token has expired. Call refresh token in identity");
        
        public static ErrorDefinition UnableToCreate = E.Define("UnableToCreate", "The object id already exists service side");

        public static ErrorDefinition IdNotFound = E.Define("IdNotFound","The requests object doesn't exisit service side");
        
        public static ErrorDefinition PhotoNotFound = E.Define("PhotoNotFound", "The request object is not stored service side");
        
        public static ErrorDefinition UserNotAuthorised = E.Define("UserNotAuthorised", "The user is not authorised on the request endpoint");
        
        
        /// <summary>
        /// Static initializers run in textual order, so this table must stay below the fields it
        /// references; placed above them, it would store nulls.
        /// </summary>
        private static readonly IDictionary<ApiCode,ErrorDefinition> NonExceptionalLegacyErrors = new Dictionary<ApiCode, ErrorDefinition>
        {
            [ApiCode.AccessTokenExpired] = AccessTokenExpired,
            [ApiCode.ObjectCannotCreate] = UnableToCreate,
            [ApiCode.PhotoObjectNotFound] = PhotoNotFound,
            [ApiCode.IdNotFound] = IdNotFound,
            [ApiCode.UserNotAuthorised] = UserNotAuthorised
        };
    }
}
