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
		/// <summary>
		/// Each call is passed to CallBaseApi as a delegate rather than a started task, so the
		/// handler decides when and how often the request runs.
		/// </summary>
		public async Task<AlviVelApiResponse<Dog>> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.ReplaceMonitor(userId, dogId, monitorId));

			return response;
		}
		public async Task<AlviVelApiResponse<Dog>> ShareDog(Guid userId, Guid dogId, LegacyEmail email)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.ShareDog(userId, dogId, email));

			return response;
		}
		/// <summary>
		/// Unlike ShareDog, this passes the email as a plain string, not a LegacyEmail.
		/// </summary>
		public async Task<AlviVelApiResponse<Dog>> ShareDogObsolete(Guid userId, Guid dogId, string email)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.ShareDogObsolete(userId, dogId, email));

			return response;
		}
		public async Task<AlviVelApiResponse<string>> TestException(AlviVelMessage message)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.TestException(message));

			return response;
		}
		public async Task<AlviVelApiResponse<Dog>> UpdateDog(Guid UserId, Guid Id, Dog dog)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.UpdateDog(UserId, Id, dog));

			return response;
		}
		public async Task<AlviVelApiResponse<DogBreed>> UpdateDogBreed(Guid Id, DogBreed dogBreed)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.UpdateDogBreed(Id, dogBreed));

			return response;
		}
		public async Task<AlviVelApiResponse<Monitor>> UpdateMonitor(Monitor monitor)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.UpdateMonitor(monitor));

			return response;
		}
		public async Task<AlviVelApiResponse<User>> UpdateUser(Guid Id, User user)
		{
			var response = await _requestHandler.CallBaseApi(() => _baseApi.UpdateUser(Id, user));

			return response;
		}
		public async Task<AlviVelApiResponse<Dog>> UpdateProfileImage(Guid userId, Guid dogId, System.IO.Stream stream)
		{
			// The part is built inside the delegate, so each time CallBaseApi invokes it a new
			// StreamPart is made, but every one wraps the same caller stream. The upload name is
			// "img." plus the GetImageExtension result, and the content type comes from
			// GetMimeType.
			var response = await _requestHandler.CallBaseApi(() => _baseApi.UploadDogPhoto(userId, dogId, stream));

			return response;
		}
	}
}
