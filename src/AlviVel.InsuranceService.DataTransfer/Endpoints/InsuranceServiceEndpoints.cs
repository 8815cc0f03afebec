/*
 * Builds the insurance service request paths by string interpolation. Guids print in the standard
 * hyphenated form. Other values are inserted unescaped, so callers must pass URL-safe strings.
 */
using System;

namespace AlviVel.InsuranceService.DataTransfer.Endpoints
{
    public static class InsuranceServiceEndpoints
    {
        /// <summary>
        /// A leading slash makes a path root-relative when it is combined with a base Uri,
        /// replacing any path on the base. Paths without one resolve relative to the base's path
        /// instead.
        /// </summary>
        public static string GetCurrentAPIVersion()
        {
            return "/api/version";
        }

        public static string GetStatus(Guid userId, Guid dogId, string appVersion, string locale)
        {
            // Example: appVersion "1.2" and locale "en-GB" end the path with
            // "status?appVersion=1.2&locale=en-GB".
            return $"api/user/{userId}/dog/{dogId}/status?appVersion={appVersion}&locale={locale}";
        }

        public static string AuditPreQuoteDeclarationAgreedTo(Guid userId, Guid dogId)
        {
            return $"api/user/{userId}/dog/{dogId}/auditPreQuote";
        }

        public static string RequestInstantQuote(Guid userId, Guid dogId, string locale)
        {
            return $"api/user/{userId}/dog/{dogId}/quote?locale={locale}";
        }

        public static string RequestQuoteByDateAndType(Guid userId, Guid dogId, string locale)
        {
            return $"/api/user/{userId}/dog/{dogId}/quote/quoteRequest?locale={locale}";
        }

        public static string PurchasePolicy(Guid userId, Guid dogId)
        {
            // Ends with a slash; DeleteEndedPolicy uses the same path with the policy number after
            // that slash.
            return $"api/user/{userId}/dog/{dogId}/policy/";
        }

        public static string DeleteEndedPolicy(Guid userId, Guid dogId, string policyNumber)
        {
            return $"api/user/{userId}/dog/{dogId}/policy/{policyNumber}";
        }

        public static string SyncPolicyMembership(Guid insurancePolicyId)
        {
            return $"api/policy/{insurancePolicyId}";
        }

        public static string AddProductModel(Guid productId, int version)
        {
            return $"/api/product/{productId}/{version}/";
        }

        public static string ForwardUserDetailsToInsurer(Guid userId)
        {
            return $"/api/user/{userId}/ratingFactors/";
        }

        public static string ForwardDogDetailsToInsurer(Guid userId, Guid dogId)
        {
            return $"/api/user/{userId}/dog/{dogId}/ratingFactors/";
        }
    }
}
