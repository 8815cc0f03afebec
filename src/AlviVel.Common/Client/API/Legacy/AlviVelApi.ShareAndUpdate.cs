/*
 * Forwards sharing, update and monitor-replacement requests to the matching call on _baseApi, each
 * wrapped by _requestHandler.CallBaseApi, and returns the AlviVelApiResponse it yields. The
 * methods share only these two fields and need no call order among themselves.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using Refit;

namespace AlviVel.Common.Client.API.Legacy
{
	public partial class AlviVelApi : IAlviVelApi
	{
		public async Task<AlviVelApiResponse<Dog>> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId)
		{
			// The base call is passed as a lambda rather than made directly, so the request starts
			// only when the handler invokes it.
			return await _requestHandler.CallBaseApi(() => _baseApi.ReplaceMonitor(userId, dogId, monitorId));
		}
		public async Task<AlviVelApiResponse<Dog>> ShareDog(Guid userId, Guid dogId, LegacyEmail email)
		{
			return await _requestHandler.CallBaseApi(() => _baseApi.ShareDog(userId, dogId, email));
		}
		public async Task<AlviVelApiResponse<Dog>> ShareDogObsolete(Guid userId, Guid dogId, string email)
		{
			// Differs from ShareDog only in taking the address as a plain string instead of a
			// LegacyEmail.
			return await _requestHandler.CallBaseApi(() => _baseApi.ShareDogObsolete(userId, dogId, email));
		}
		public async Task<AlviVelApiResponse<string>> TestException(AlviVelMessage message)
		{
			return await _requestHandler.CallBaseApi(() => _baseApi.TestException(message));
		}
		public async Task<AlviVelApiResponse<Dog>> UpdateDog(Guid UserId, Guid Id, Dog dog)
		{
			return await _requestHandler.CallBaseApi(() => _baseApi.UpdateDog(UserId, Id, dog));
		}
		public async Task<AlviVelApiResponse<DogBreed>> UpdateDogBreed(Guid Id, DogBreed dogBreed)
		{
			return await _requestHandler.CallBaseApi(() => _baseApi.UpdateDogBreed(Id, dogBreed));
		}
		public async Task<AlviVelApiResponse<Monitor>> UpdateMonitor(Monitor monitor)
		{
			return await _requestHandler.CallBaseApi(() => _baseApi.UpdateMonitor(monitor));
		}
		public async Task<AlviVelApiResponse<User>> UpdateUser(Guid Id, User user)
		{
			return await _requestHandler.CallBaseApi(() => _baseApi.UpdateUser(Id, user));
		}
		public async Task<AlviVelApiResponse<Dog>> UpdateProfileImage(Guid userId, Guid dogId, System.IO.Stream stream)
		{
			// Forwards to UploadDogPhoto; the stream is passed on unchanged and is not disposed
			// here, so the caller still owns it.
			return await _requestHandler.CallBaseApi(() => _baseApi.UploadDogPhoto(userId, dogId, stream));
		}
	}
}
