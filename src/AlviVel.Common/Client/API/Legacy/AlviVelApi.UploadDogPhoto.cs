/*
 * Uploads a photo for a given user's dog through the base API, with the call wrapped by the
 * request handler so it returns the updated dog inside an API response.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;

#pragma warning disable 1591

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        public async Task<AlviVelApiResponse<Dog>> UploadDogPhoto(Guid userId, Guid dogId, Stream stream)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.UploadDogPhoto(userId, dogId, stream));
        }
    }
}
