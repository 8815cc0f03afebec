/*
 * Provides read-only calls on the partial AlviVelApi class for contracts, dogs, breeds, names,
 * photos, trace events, KPIs and monitors. Each method wraps a call on the shared _baseApi field
 * in a lambda and passes it to the shared _requestHandler through CallBaseApi. All methods except
 * GetDogPhoto return the handler's result unchanged. GetDogPhoto instead reads the raw HTTP
 * content into a stream and reports NotFoundHttp when there is no content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        #region GetContracts

        public async Task<AlviVelApiResponse<IEnumerable<Contract>>> GetContracts()
        {
            // The lambda passes the call itself rather than its result, so the handler decides
            // when to run it, and the response type is inferred from the _baseApi method's return
            // type.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContracts());
        }

        #endregion

        #region GetDog

        public async Task<AlviVelApiResponse<Dog>> GetDog(Guid UserId, Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetDog(UserId, Id));
        }

        #endregion
        
        #region GetDogBreed

        public async Task<AlviVelApiResponse<DogBreed>> GetDogBreed(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetDogBreed(Id));
        }

        #endregion

        #region GetDogName

        public async Task<AlviVelApiResponse<string>> GetDogName(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetDogName(Id));
        }

        #endregion
        
        #region GetDogPhoto

        public async Task<AlviVelApiResponse<Stream>> GetDogPhoto(Guid userId, Guid dogId, Guid photoId)
        {
            // Unlike the other methods, the handler's result here is treated as an HTTP response
            // whose Content is read directly.
            var response = await _requestHandler.CallBaseApi(() => _baseApi.GetDogPhoto(userId, dogId, photoId));
            // A null response and a response without content both become a NotFoundHttp error
            // instead of throwing.
            if (response?.Content == null)
                return AlviVelApiResponse<Stream>.Error(ApiCode.NotFoundHttp);

            // The stream is returned as it is, so the caller reads it and takes over disposing it.
            var stream = await response.Content.ReadAsStreamAsync();
            return AlviVelApiResponse<Stream>.Ok(stream);
        }

        #endregion

        #region GetEvents

        public async Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetEvents(UserTraceEvent.TraceEventType type, Date day)
        {
            // The event type and the day are both passed through unchanged, and the lookup is
            // keyed on the two together.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetEvents(type, day));
        }

        #endregion

        #region GetKPIs

        public async Task<AlviVelApiResponse<Dictionary<string, double>>> GetKPIs()
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetKPIs());
        }

        #endregion

        #region GetMonitor

        public async Task<AlviVelApiResponse<Monitor>> GetMonitor(Guid userId, Guid monitorId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetMonitor(userId, monitorId));
        }

        #endregion
    }
}
