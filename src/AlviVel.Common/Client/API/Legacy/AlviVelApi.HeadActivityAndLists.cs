/*
 * Sends HEAD requests that check whether a user's dog activity, dog breeds, dogs, events or
 * monitors changed after a given time, and fetches users last synced a number of days before a
 * time. Each public method hands its arguments to a static local async function, which passes a
 * lambda around the matching `_baseApi` call to `_requestHandler`. The HEAD methods go through
 * `CallHeadBaseApi`, and the user query goes through `CallBaseApi`. All the calls share the
 * `_requestHandler` and `_baseApi` fields declared elsewhere in this partial class.
 */
using NullGuard;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        /// <summary>
        /// Sends the same `date` as both start and end of the range, so one day is queried as a
        /// range of one day.
        /// </summary>
        public Task<HeadResponse> HeadActivityDay(Guid userId, Guid dogId, Date date, UtcTime ifModifiedSince)
        {
            // Because the local function is `static`, it cannot capture `this`, so the instance
            // comes in as the `api` argument. The lambda captures only the parameters.
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, Guid dogId, Date date,
                UtcTime ifModifiedSince)
            {
                // `_baseApi` is called only inside the lambda, so `_requestHandler` decides when
                // it runs. `ConfigureAwait(false)` resumes without the caller's synchronization
                // context.
                return await api._requestHandler
                    .CallHeadBaseApi(() => api._baseApi.HeadActivityDay(userId, dogId, date, date,
                        ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            // Returns the task from the local function unawaited, so this method itself is not
            // async.
            return DoRequest(this, userId, dogId, date, ifModifiedSince);
        }

        /// <summary>
        /// Unlike `HeadActivityDay`, the start and end dates are passed through unchanged as
        /// separate bounds.
        /// </summary>
        public Task<HeadResponse> HeadActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate,
            UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, Guid dogId, Date startDate,
                Date endDate, UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadActivityDays(userId, dogId, startDate, endDate,
                            ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, userId, dogId, startDate, endDate, ifModifiedSince);
        }

        /// <summary>
        /// `month` is a `Date` passed whole to `HeadActivityMonth`; this code does not trim it to
        /// the first of the month.
        /// </summary>
        public Task<HeadResponse> HeadActivityMonth(Guid userId, Guid dogId, Date month, UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, Guid dogId, Date month,
                UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadActivityMonth(userId, dogId, month,
                            ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, userId, dogId, month, ifModifiedSince);
        }

        /// <summary>
        /// No date argument; only the user, dog and optional timestamp reach the base call.
        /// </summary>
        public Task<HeadResponse> HeadActivityMonths(Guid userId, Guid dogId, UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, Guid dogId, 
                UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadActivityMonths(userId, dogId, ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, userId, dogId, ifModifiedSince);
        }

        /// <summary>
        /// The only HEAD method here with no user id; the breed list is checked with the timestamp
        /// alone.
        /// </summary>
        public Task<HeadResponse> HeadAllDogBreeds(UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadAllDogBreeds(ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, ifModifiedSince);
        }

        public Task<HeadResponse> HeadAllDogs(Guid userId, UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadAllDogs(userId, ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, userId, ifModifiedSince);
        }

        public Task<HeadResponse> HeadAllEvents(Guid userId, UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadAllEvents(userId, ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, userId, ifModifiedSince);
        }

        public Task<HeadResponse> HeadAllMonitors(Guid userId, UtcTime ifModifiedSince)
        {
            static async Task<HeadResponse> DoRequest(AlviVelApi api, Guid userId, UtcTime ifModifiedSince)
            {
                return await api._requestHandler
                    .CallHeadBaseApi(() =>
                        api._baseApi.HeadAllMonitors(userId, ifModifiedSince?.ToString("R")))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, userId, ifModifiedSince);
        }

        /// <summary>
        /// Returns a data response of `UserDog` items rather than a `HeadResponse`.
        /// </summary>
        public Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(int daysSinceLastSync,
            UtcTime timeBefore)
        {
            static async Task<AlviVelApiResponse<IEnumerable<UserDog>>> DoRequest(
                AlviVelApi api,
                int daysSinceLastSync,
                UtcTime timeBefore
            )
            {
                // Goes through `CallBaseApi` instead of `CallHeadBaseApi`. `timeBefore` is passed
                // as a `UtcTime` without "R" formatting, and `daysSinceLastSync` is not
                // range-checked here.
                return await api._requestHandler
                    .CallBaseApi(() => api._baseApi.GetUsersLastSyncNDaysBefore(daysSinceLastSync, timeBefore))
                    .ConfigureAwait(false);
            }

            return DoRequest(this, daysSinceLastSync, timeBefore);
        }
    }
}
