/*
 * Builds relative REST paths for the award service. Points and award posting use fixed routes, and
 * every other route puts the user and dog GUIDs into the path.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.AwardService.DataTransfer
{
    public static class AwardRestEndpoints
    {
        public static string AwardPoints => "/api/Points";
        public static string Award => "/api/Award";
        /// <summary>
        /// A Guid prints in its default hyphenated form, so this gives
        /// /api/{user-guid}/points/{dog-guid}/redeem.
        /// </summary>
        public static string RedeemPoints(Guid userId, Guid dogId) 
            => $"/api/{userId}/points/{dogId}/redeem";

        public static string CurrentBalance(Guid userId, Guid dogId)
            => $"/api/{userId}/points/{dogId}/balance";

        /// <summary>
        /// displayDensity and locale are added to the query string exactly as interpolation formats
        /// them.
        /// </summary>
        public static string GetPointsPage(Guid userId, 
            Guid dogId,
            double displayDensity,
            string locale)
            => $"/api/{userId}/points/{dogId}?displayDensity={displayDensity}&locale={locale}";

        public static string GetTariffPage(Guid userId, 
            Guid dogId,
            double displayDensity,
            string locale)
            => $"/api/{userId}/tariffs/{dogId}?displayDensity={displayDensity}&locale={locale}";

        /// <summary>
        /// startDate and endDate appear as whatever Date's ToString returns.
        /// </summary>
        public static string GetTransactions(Guid userId, 
            Guid dogId,
            Date startDate,
            Date endDate,
            string locale)
            => $"/api/{userId}/points/{dogId}/transactions?startDate={startDate}&endDate={endDate}&locale={locale}";

        public static string GetBadges(Guid userId, Guid dogId)
            => $"/api/{userId}/badges/{dogId}";
    }
}
