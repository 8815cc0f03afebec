/*
 * Thin forwarding layer for user events, deletions and activity queries. Every method wraps its
 * `_baseApi` call in a lambda and hands it to `_requestHandler.CallBaseApi`, so the base call runs
 * inside the handler rather than before it. The handler's `AlviVelApiResponse` is returned
 * unchanged.
 */
using Microsoft.Extensions.Configuration;
using AlviVel.Common.Legacy.DTO;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : AlviVel.Common.Legacy.Client.API.IAlviVelApi
    {

        public async Task<AlviVelApiResponse<UserTraceEvent>> CreateUserEvent(UserTraceEvent userEvent)
        {
            // The user id comes from the event itself, read only when the handler runs the lambda,
            // so a missing `User` fails there.
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateUserEvent(userEvent.User.Id, userEvent));
        }

        /// <summary>
        /// The base delete takes the owning user's id as well as the dog's id.
        /// </summary>
        public async Task<AlviVelApiResponse<Dog>> DeleteDog(Guid UserId, Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.DeleteDog(UserId, Id));
        }

        public async Task<AlviVelApiResponse<DogBreed>> DeleteDogBreed(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.DeleteDogBreed(Id));
        }

        public async Task<AlviVelApiResponse<User>> DeleteUser(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.DeleteUser(Id));
        }

        public async Task<AlviVelApiResponse<List<ActivityBlock>>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityBlocks(userId, dogId, startTime, endTime));
        }

        public async Task<AlviVelApiResponse<IEnumerable<ActivityBlock>>> GetActivityDay(Guid userId, Guid dogId, Date date)
        {
            // The same date is passed as both start and end, narrowing the range to that single
            // day.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityDay(userId, dogId, date, date));
        }

        public async Task<AlviVelApiResponse<List<ActivityDay>>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityDays(userId, dogId, startDate, endDate));
        }
    }
}
