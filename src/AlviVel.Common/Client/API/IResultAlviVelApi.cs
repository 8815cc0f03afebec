/*
 * Declares asynchronous service calls for settings, breeds, users and dogs, each returning its
 * value inside a Result. Every call except one GetSettings overload takes credentials. Dog calls
 * are scoped by a user id, apart from GetDogName.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.API
{
    public interface IResultAlviVelApi
    {
        Task<Result<Dictionary<string, string>>> GetSettings();
        /// <summary>
        /// Same request as the overload above, but this one carries credentials.
        /// </summary>
        Task<Result<Dictionary<string, string>>> GetSettings(IHttpAuthCredentials credentials);

        Task<Result<IEnumerable<DogBreed>>> GetAllBreeds(IHttpAuthCredentials credentials);
        Task<Result<DogBreed>> GetBreed(Guid id, IHttpAuthCredentials credentials);

        Task<Result<User>> GetUser(Guid id, IHttpAuthCredentials credentials);
        /// <summary>
        /// The Head calls take an ifModifiedSince time and yield only a bool, with no entity body;
        /// HeadAllDogs and HeadDog share this shape.
        /// </summary>
        Task<Result<bool>> HeadUser(Guid id, UtcTime ifModifiedSince, IHttpAuthCredentials credentials);
        Task<Result<User>> UpdateUser(Guid id, User user, IHttpAuthCredentials credentials);
        Task<Result<IEnumerable<User>>> GetUsers(string email, IHttpAuthCredentials credentials);
        Task<Result<User>> CreateUser(User user, IHttpAuthCredentials credentials);

        Task<Result<bool>> HeadAllDogs(Guid userId, UtcTime ifModifiedSince, IHttpAuthCredentials credentials);
        
        Task<Result<Dog>> GetDog(Guid userId, Guid id, IHttpAuthCredentials credentials);

        /// <summary>
        /// Unlike the other dog calls, this takes only the dog id, with no user id.
        /// </summary>
        Task<Result<string>> GetDogName(Guid id, IHttpAuthCredentials credentials);
        Task<Result<bool>> HeadDog(Guid userId, Guid id, UtcTime ifModifiedSince, IHttpAuthCredentials credentials);
        Task<Result<Dog>> UpdateDog(Guid userId, Guid id, Dog dog, IHttpAuthCredentials credentials);
        Task<Result<Dog>> CreateDog(Guid userId, Dog dog, IHttpAuthCredentials credentials);

        Task<Result<IEnumerable<Dog>>> GetAllDogs(Guid userId, IHttpAuthCredentials credentials);

        /// <summary>
        /// Removing a membership yields the affected Dog inside the Result.
        /// </summary>
        Task<Result<Dog>> RemoveMembership(Guid userId, Guid dogId, Guid membershipId, IHttpAuthCredentials credentials);
    }
}
