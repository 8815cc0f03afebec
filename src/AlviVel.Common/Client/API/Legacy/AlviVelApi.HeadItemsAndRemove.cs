/*
 * Forwards HEAD requests and membership or monitor removals to the base API. Each call is wrapped
 * in a lambda, so the request handler decides when and how it runs. HEAD calls turn an optional
 * modification time into a header string, and removals return a response carrying a Dog.
 */
using System;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Time;
using AlviVel.Common.Legacy.DTO;
using System.Threading.Tasks;
using System.Net.Http;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        /// <summary>
        /// When ifModifiedSince is null, the null-conditional operator yields null, so no timestamp
        /// string is passed on.
        /// </summary>
        public async Task<HeadResponse> HeadDog(Guid userId, Guid id, UtcTime ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadDog(userId, id, ifModifiedSince?.ToString("R")));

        public async Task<HeadResponse> HeadDogBreed(Guid id, UtcTime ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadDogBreed(id, ifModifiedSince?.ToString("R")));

        public async Task<HeadResponse> HeadMonitor(Guid userId, Guid monitorId, UtcTime ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadMonitor(userId, monitorId, ifModifiedSince?.ToString("R")));

        public async Task<HeadResponse> HeadSettings(UtcTime ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadSettings(ifModifiedSince?.ToString("R")));

        public async Task<HeadResponse> HeadUser(Guid Id, UtcTime ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadUser(Id, ifModifiedSince?.ToString("R")));

        /// <summary>
        /// Fixes the day count at -1 and passes the email query, while the other overload passes a
        /// null query and a real day count.
        /// </summary>
        public async Task<HeadResponse> HeadUsers(string emailQuery, DateTime? ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadUsers(emailQuery, -1, ifModifiedSince?.ToString("R")));

        /// <summary>
        /// For a DateTime, the "R" format produces an RFC 1123 timestamp string.
        /// </summary>
        public async Task<HeadResponse> HeadUsers(int daysSinceLastSync, DateTime? ifModifiedSince)
            => await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadUsers(null, daysSinceLastSync, ifModifiedSince?.ToString("R")));

        /// <summary>
        /// Uses CallBaseApi rather than the HEAD variant because these calls return a Dog body.
        /// </summary>
        public async Task<AlviVelApiResponse<Dog>> RemoveMembership(Guid userId, Guid dogId, Guid membershipId)
            => await _requestHandler.CallBaseApi(() => _baseApi.RemoveMembership(userId, dogId, membershipId));

        public async Task<AlviVelApiResponse<Dog>> RemoveMonitor(Guid userId, Guid dogId, Guid monitorId)
            => await _requestHandler.CallBaseApi(() => _baseApi.RemoveMonitor(userId, dogId, monitorId));
    }
}
