/*
 * Identity error definitions, plus a map from string codes to them so that a code string can be
 * turned into an ErrorDefinition.
 */
using System.Collections.Generic;
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    public static class IdentityErrors
    {
        /// <summary>
        /// Each of these expression-bodied properties calls E.Define on every read, so two reads
        /// return separate instances and comparing them relies on ErrorDefinition's own equality.
        /// </summary>
        public static ErrorDefinition AuthTokensExpried => E.Define(
            "AuthTokensExpried", 
            "Auth tokens for the user have expired");

        public static ErrorDefinition MissingParameter => E.Define(
            "MissingParameter",
            "A parameter was missing in the request");
        
        public static ErrorDefinition CodeReset => E.Define(
            "CodeReset",
            "Too many attempts to verify and the account has been locked. Contact AlviVel support");
        
        public static ErrorDefinition EmailNotValidated => E.Define(
            "EmailNotValidated",
            "User has not yet confirmed email address");
        
        public static ErrorDefinition InternalError => E.Define(
            "InternalError",
            "Unable to perform the requested action");
        
        public static ErrorDefinition UsernameTaken => E.Define(
            "UsernameTaken",
            "We already have an account with the given email address");

        public static ErrorDefinition AuthIdNotFound => E.Define(
            "AuthIdNotFound",
            "The auth id is not recognised");

        /// <summary>
        /// Unlike the other short names, this one is lowercase with an underscore, matching its map
        /// key.
        /// </summary>
        public static ErrorDefinition InvalidGrant => E.Define(
            "invalid_grant",
            "The provided authorization grant or refresh token is invalid, expired, revoked or was issued to another client");

        public static ErrorDefinition EmailNotSent => E.Define(
            "EmailNotSent",
            "Email send service failed to respond success");

        /// <summary>
        /// Filled once at class initialisation with the instances read then. EmailUnconfirmed maps
        /// to EmailNotValidated, DuplicateUserName to UsernameTaken and IdNotFound to
        /// AuthIdNotFound; AuthTokensExpried has no key, and the indexer throws
        /// KeyNotFoundException for an unknown code, which TryGetValue avoids.
        /// </summary>
        public static readonly IDictionary<string, ErrorDefinition> IdentityErrorMap = new Dictionary<string, ErrorDefinition>
        {
            {"MissingParameter", MissingParameter},
            {"CodeReset", CodeReset},
            {"EmailUnconfirmed", EmailNotValidated},
            {"InternalError", InternalError},
            {"DuplicateUserName", UsernameTaken},
            {"IdNotFound", AuthIdNotFound},
            {"invalid_grant", InvalidGrant},
            {"EmailNotSent", EmailNotSent},
        };
    }
}
