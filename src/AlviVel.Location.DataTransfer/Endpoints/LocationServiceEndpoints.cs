/*
 * Builds the relative URLs of the location service's HTTP endpoints, most scoped by a user id and
 * a dog id in the path.
 */
using System;
using AlviVel.Common.Location;

namespace AlviVel.Location.DataTransfer.Endpoints
{
    public static class LocationServiceEndpoints
    {
        public static string KeepAlive(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/monitor/keepAlive";
        public static string StartLiveTrackingForWalk(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/livetracking/start/walk";
        public static string StartLiveTrackingForFind(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/livetracking/start/find";
        public static string StopLiveTracking(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/livetracking/stop";
        /// <summary>
        /// Interpolation writes the cadence with the enum's ToString, which gives the member name
        /// for a defined value, so the server must accept that form.
        /// </summary>
        public static string UpdatePermanentCadence(Guid userId, Guid dogId, PhoneHomeCadence cadence) => $"api/user/{userId}/dog/{dogId}/monitor/updatePermanentCadence?cadence={cadence}";
        public static string MonitorRequiresCharging(Guid userId, Guid dogId) => $"api/user/{userId}/dog/{dogId}/monitor/batterycheck";
        /// <summary>
        /// Unlike the others, it has a leading slash, so against a base address that has a path it
        /// resolves from the host root.
        /// </summary>
        public static string GetCurrentAPIVersion() => "/api/version";
    }
}
