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
            // The user id in the route is read from userEvent.User, so the event must carry a
            // non-null User or this throws before any request is made.
            var result = await _requestHandler.CallBaseApi(() => _baseApi.CreateUserEvent(userEvent.User.Id, userEvent));
            return result;
        }

        public async Task<AlviVelApiResponse<Dog>> DeleteDog(Guid UserId, Guid Id)
        {
            var result = await _requestHandler.CallBaseApi(() => _baseApi.DeleteDog(UserId, Id));
            return result;
        }

        public async Task<AlviVelApiResponse<DogBreed>> DeleteDogBreed(Guid Id)
        {
            var result = await _requestHandler.CallBaseApi(() => _baseApi.DeleteDogBreed(Id));
            return result;
        }

        public async Task<AlviVelApiResponse<User>> DeleteUser(Guid Id)
        {
            var result = await _requestHandler.CallBaseApi(() => _baseApi.DeleteUser(Id));
            return result;
        }

        /// <summary>
        /// The start and end times are forwarded exactly as given, with no ordering check on this
        /// side.
        /// </summary>
        public async Task<AlviVelApiResponse<List<ActivityBlock>>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            var result = await _requestHandler.CallBaseApi(() => _baseApi.GetActivityBlocks(userId, dogId, startTime, endTime));
            return result;
        }

        public async Task<AlviVelApiResponse<IEnumerable<ActivityBlock>>> GetActivityDay(Guid userId, Guid dogId, Date date)
        {
            // One date is sent as both start and end of the range, so the remote call covers
            // exactly that single day.
            var result = await _requestHandler.CallBaseApi(() => _baseApi.GetActivityDay(userId, dogId, date, date));
            return result;
        }

        public async Task<AlviVelApiResponse<List<ActivityDay>>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate)
        {
            var result = await _requestHandler.CallBaseApi(() => _baseApi.GetActivityDays(userId, dogId, startDate, endDate));
            return result;
        }
    }
}
