/*
 * Builds relative REST path strings from ids, grouped by area; each method only formats text and
 * sends nothing. Guids interpolate in their default hyphenated form.
 */
using System;

namespace AlviVel.Legacy.Api.DataTransfer
{
    public static class RestEndpoints
    {
        public static class Pair
        {
            /// <summary>
            /// Attach, detach and get return identical paths, so the path alone can't tell these
            /// calls apart.
            /// </summary>
            public static string AttachMonitor(Guid userId, Guid dogId) =>
                $"Users/{userId}/Dogs/{dogId}/Monitors";

            public static string DetachMonitor(Guid userId, Guid dogId) =>
                $"Users/{userId}/Dogs/{dogId}/Monitors";

            public static string ReplaceMonitor(Guid userId, Guid dogId) =>
                $"Users/{userId}/Dogs/{dogId}/Monitors/replace";

            /// <summary>
            /// The dog in the path is the current one; the target newDogId comes last, after
            /// "transfer".
            /// </summary>
            public static string TransferMonitor(Guid userId, Guid dogId, Guid newDogId) =>
                $"Users/{userId}/Dogs/{dogId}/Monitors/transfer/{newDogId}";

            public static string GetMonitor(Guid userId, Guid dogId) =>
                $"Users/{userId}/Dogs/{dogId}/Monitors";
        }

        public static class FetchApp
        {
            public static string GetSharedDogs(Guid userId) =>
                $"FetchApp/Users/{userId}/SharedDogs";
        }

        public static class Production
        {
            public static string ResetMonitorForRefurbishment(int communicationId) =>
                $"Production/Monitors/{communicationId}";

            /// <summary>
            /// Unlike the int overload, this puts the serial number in the query string rather than
            /// a path segment.
            /// </summary>
            public static string ResetMonitorForRefurbishment(string serialNumber) =>
                $"Production/Monitors?serialNumber=" + serialNumber;
        }
    }
}
