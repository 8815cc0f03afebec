/*
 * Builds relative URL paths for the activity REST API. User and dog ids go into the path, while
 * dates, times and the locale go into the query string through their string form. The caller must
 * join each result to a base address before sending, and the server's routes must match these
 * strings exactly, including letter case and segment names.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Activity.AppService.DataTransfer
{
    public static class RestEndpoints
    {
        public static string GetAllActivityDays(Guid userId, Guid dogId)
            => $"/api/Users/{userId}/Dogs/{dogId}/AllActivityDays";

        /// <summary>
        /// The server must parse dates in the same format that Date produces when interpolated
        /// here.
        /// </summary>
        public static string GetTotalDistance(Guid userId, Guid dogId, Date startDate, Date endDate)
            => $"/api/Users/{userId}/Dogs/{dogId}/GetTotalDistance?startDate={startDate}&endDate={endDate}";

        public static string GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate)
            => $"/api/Users/{userId}/Dogs/{dogId}/Activity/Days?startDate={startDate}&endDate={endDate}";

        [Obsolete("Use GetActivityMonthsAndDaysByDate instead")]
        public static string GetActivityMonthsAndDays(Guid userId, Guid dogId, Date dateOfDogCreation, Date dogDateNow)
            => $"/api/Users/{userId}/Dogs/{dogId}/ActivityMonthAndDays?dateOfDogCreation={dateOfDogCreation}&dogDateNow={dogDateNow}";

        /// <summary>
        /// The locale string goes into the query unchanged, after the two date bounds.
        /// </summary>
        public static string GetActivityMonthsAndDaysByMonth(Guid userId, Guid dogId, Date startDate, Date endDate, string locale)
            => $"/api/Users/{userId}/Dogs/{dogId}/ActivityMonthAndDaysByMonth?startDate={startDate}&endDate={endDate}&locale={locale}";

        [Obsolete("Use GetActivityBlocksForADay instead")]
        public static string GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
            => $"/api/Users/{userId}/Dogs/{dogId}/Activity/Blocks?startTime={startTime}&endTime={endTime}";

        /// <summary>
        /// Unlike the ranged queries, the single date goes in the path, not in the query string.
        /// </summary>
        public static string GetActivityBlocksForADay(Guid userId, Guid dogId, Date date)
            => $"api/Users/{userId}/Dogs/{dogId}/Activity/DayBlocks/{date}";

        public static string GetAverageActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
            => $"/api/Users/{userId}/Dogs/{dogId}/Activity/AverageBlocks?startTime={startTime}&endTime={endTime}";

        public static string GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
            => $"/api/Users/{userId}/Dogs/{dogId}/Activity/StepBlocks?startTime={startTime}&endTime={endTime}";

        /// <summary>
        /// As with the day blocks route, the day is a path segment rather than a query parameter.
        /// </summary>
        public static string GetCombinedActivityForADay(Guid userId, Guid dogId, Date day)
            => $"/api/Users/{userId}/Dogs/{dogId}/CombinedActivity/{day}";

        /// <summary>
        /// Keyed only by user, because each FetchDto in the posted batch carries its own dog and
        /// monitor ids.
        /// </summary>
        public static string PostFetch(Guid userId)
            => $"/api/Fetch/{userId}";

        /// <summary>
        /// Uses the singular User segment, unlike the plural Users in the other routes.
        /// </summary>
        public static string FetchPreLoad(Guid userId)
            => $"/api/User/{userId}/Fetch/PreLoad";
    }
}
