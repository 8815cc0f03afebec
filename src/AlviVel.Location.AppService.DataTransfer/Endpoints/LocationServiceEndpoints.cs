/*
 * Builds relative REST paths for the location service from user and dog ids by string
 * interpolation. Keep-alive and walk live-tracking paths include a version segment defaulting to
 * 2, while the rest are unversioned. Query values come from each argument's ToString, so their
 * format depends on Date, UtcTime and PhoneHomeCadence.
 */
using System;
using AlviVel.Common.Location;
using AlviVel.Common.Time;

namespace AlviVel.Location.AppService.DataTransfer.Endpoints
{
    public static class LocationServiceEndpoints
    {
        /// <summary>
        /// Example: with the default version 2 this yields
        /// api/2/user/{userId}/dog/{dogId}/monitor/keepAlive, with each Guid in its default
        /// hyphenated form.
        /// </summary>
        public static string KeepAlive(Guid userId, Guid dogId, int version = 2) => $"api/{version}/user/{userId}/dog/{dogId}/monitor/keepAlive";
        public static string StartLiveTrackingForWalk(Guid userId, Guid dogId, int version = 2) => $"api/{version}/user/{userId}/dog/{dogId}/livetracking/start/walk";
        public static string StartLiveTrackingForFind(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/livetracking/start/find";
        public static string StopLiveTracking(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/livetracking/stop";
        /// <summary>
        /// An enum interpolates as its member name, not its number.
        /// </summary>
        public static string UpdatePermanentCadence(Guid userId, Guid dogId, PhoneHomeCadence cadence) => $"api/user/{userId}/dog/{dogId}/monitor/updatePermanentCadence?cadence={cadence}";
        public static string MonitorRequiresCharging(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/monitor/batterycheck";

        public static string GetInitialWalkHistoryState(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/walks/overview";
        public static string GetMonthOfWalksOlderThan(Guid userId, Guid dogId, Date date) => $"api/user/{userId}/dog/{dogId}/walks/months?lastKnownDate={date}";
        public static string GetWalksForMonth(Guid userId, Guid dogId, Date date) => $"api/user/{userId}/dog/{dogId}/walks?month={date}";
        public static string GetWalk(Guid userId, Guid dogId, UtcTime startedAt) => $"api/user/{userId}/dog/{dogId}/walk?startedAt={startedAt}";
        public static string DeleteWalk(Guid userId, Guid dogId, UtcTime startedAt) => $"api/user/{userId}/dog/{dogId}/walk/delete?startedAt={startedAt}";

        /// <summary>
        /// This is the only path here with a leading slash.
        /// </summary>
        public static string GetCurrentAPIVersion() => "/api/version";
    }
}
