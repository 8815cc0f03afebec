using Microsoft.Extensions.Configuration;
using AlviVel.Common.Client.API.Security;
using AlviVel.Common.Legacy.DTO;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Client.API.Interfaces;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Shared.DTO.Record;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : AlviVel.Common.Legacy.Client.API.IAlviVelApi
    {

        public async Task<AlviVelApiResponse<User>> CreateUser(User user)
        {
            // Every call goes through the shared request handler rather than straight to _baseApi;
            // the lambda defers the remote call so the handler decides when and whether to invoke
            // it.
            var result = await _requestHandler.CallBaseApi(() => _baseApi.CreateUser(user));
            return result;
        }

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

        public async Task<AlviVelApiResponse<IEnumerable<ActivityDay>>> GetActivityMonth(Guid userId, Guid dogId, Date month)
        {
            // The month is passed as both bounds; the remote endpoint works out which days of that
            // month to return.
            var result = await _requestHandler.CallBaseApi(() => _baseApi.GetActivityMonth(userId, dogId, month, month));
            return result;
        }
    }
}
