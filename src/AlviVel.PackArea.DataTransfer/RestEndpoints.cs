using System;

namespace AlviVel.PackArea.DataTransfer
{
    /// <summary>
    /// Holds a static class representing the Rest Endpoints that this service exposes to any callers.
    /// </summary>
    public static class RestEndpoints
    {    
        /// <summary>
        /// Returns relative URL required to request the newest dogs endpoint.
        /// </summary>
        public static string GetNewestDogs() => 
            $"/api/statistics/dogs/newest";
        /// <summary>
        /// Returns relative URL required to request the most popular dog name endpoint
        /// </summary>
        public static string GetMostPopularDogNames(Guid userId) =>
            $@"/api/statistics/{userId}/dogs/popularnames";
        /// <summary>
        /// Returns relative URL required to request the most popular dog breeds endpoint
        /// </summary>
        public static string GetMostPopularDogBreeds(Guid userId) =>
            $@"/api/statistics/{userId}/dogs/popularbreeds";
        /// <summary>
        /// Returns relative URL required to request the Daily Exertion endpoint.
        /// </summary>
        /// <returns></returns>
        public static string GetDailyExertion() =>
            $@"/api/statistics/dogs/dailyexertion";
        /// <summary>
        /// Returns relative URL required to request the Daily Aggregate Exertion endpoint.
        /// </summary>
        /// <returns></returns>
        public static string GetDailyAggregateExertion() =>
            $@"/api/statistics/dogs/dailyaggregateexertion";
        /// <summary>
        /// Returns relative URL required to request the Leaderboards endpoint.
        /// </summary>
        /// <returns></returns>
        public static string GetLeaderboards(Guid userId, string locale, string ianaTimeZone, Dtos.PackFilterRange packFilterRange = Dtos.PackFilterRange.Default) =>
            $@"/api/leaderboards/{userId}/dogs/leaderboards?locale={locale}&deviceTimeZone={ianaTimeZone}&range={packFilterRange}";
        /// <summary>
        /// Returns relative URL required to request the current API version
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentAPIVersion() =>
            "/api/version";
    }
}
