/*
 * Declares the contract for the app's remote service calls: accounts and sign-in, user records,
 * monitors, dogs and their photos, dog owners, breeds, trace events and settings. Nearly every
 * operation comes in two forms, one without and one with an AlviVelApiServicePriority, so callers
 * can either pass a priority or leave the choice to the implementation. All calls return Tasks,
 * and the monitor create, update, attach, replace and remove calls wrap their result in
 * ResultOrDefault rather than returning the model directly. SignOut, Clear and the AuthErrors list
 * are synchronous and have no priority form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.Constants;
using AlviVel.Mobile.Utilities.ResultTypes;
using Monitor = AlviVel.Mobile.Models.Monitor;

namespace AlviVel.Mobile.Interfaces.Connections.API
{
    public interface IAlviVelApiService
    {
        /// <summary>
        /// Account creation and sign-in take an email and password and return a Guid or
        /// IAuthCredentials, while the verify, status and resend calls below are keyed by a Guid
        /// authId instead.
        /// </summary>
        Task<Guid> CreateUserAccount(string email, string password);
        Task<Guid> CreateUserAccount(string email, string password, AlviVelApiServicePriority priority);
        Task<IAuthCredentials> SignIn(string email, string password);
        Task<IAuthCredentials> SignIn(string email, string password, AlviVelApiServicePriority priority);
        Task<bool> VerifyUserAccount(Guid authId, string magicCode);
        Task<bool> VerifyUserAccount(Guid authId, string magicCode, AlviVelApiServicePriority priority);
        Task<bool> IsUserVerified(Guid authId);
        Task<bool> IsUserVerified(Guid authId, AlviVelApiServicePriority priority);
        Task<bool> ResetPassword(string email);
        Task<bool> ResetPassword(string email, AlviVelApiServicePriority priority);
        Task<bool> ResendVerifyCode(Guid authId);
        Task<bool> ResendVerifyCode(Guid authId, AlviVelApiServicePriority priority);
        void SignOut();

        /// <summary>
        /// There are two lookups of a User by id, GetUserRemote and GetUser, with matching
        /// signatures, so the caller picks between them by name alone.
        /// </summary>
        Task<User> GetUserRemote(Guid userId);
        Task<User> GetUserRemote(Guid userId, AlviVelApiServicePriority priority);
        Task<User> GetUser(Guid userId);
        Task<User> GetUser(Guid userId, AlviVelApiServicePriority priority);
        Task<User> SaveOrUpdateUser(User user);
        Task<User> SaveOrUpdateUser(User user, AlviVelApiServicePriority priority);

        /// <summary>
        /// CreateMonitor accepts either an address string or a whole Monitor, and both forms yield
        /// ResultOrDefault&lt;Monitor&gt;.
        /// </summary>
        Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress);
        Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress, AlviVelApiServicePriority priority);
        Task<ResultOrDefault<Monitor>> CreateMonitor(Monitor monitor);
        Task<ResultOrDefault<Monitor>> CreateMonitor(Monitor monitor, AlviVelApiServicePriority priority);
        Task<Monitor> GetMonitor(Guid userId, Guid monitorId);
        Task<Monitor> GetMonitor(Guid userId, Guid monitorId, AlviVelApiServicePriority priority);

        /// <summary>
        /// Photos go out as a Stream and come back as a Stream, and an upload returns a Dog rather
        /// than the photo itself.
        /// </summary>
        Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId);
        Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId, AlviVelApiServicePriority priority);
        Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream);
        Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream, AlviVelApiServicePriority priority);

        /// <summary>
        /// Attach, replace and remove each take the dog and the monitor together and return
        /// ResultOrDefault&lt;Dog&gt;.
        /// </summary>
        Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor);
        Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority);
        Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor);
        Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority);
        Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor);
        Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority);
        Task<ResultOrDefault<Monitor>> UpdateMonitor(Monitor monitor);
        Task<ResultOrDefault<Monitor>> UpdateMonitor(Monitor monitor, AlviVelApiServicePriority priority);

        Task<Dog> GetDog(Guid userId, Guid dogId);
        Task<Dog> GetDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority);
        Task<List<Dog>> GetDogs(Guid userId);
        Task<List<Dog>> GetDogs(Guid userId, AlviVelApiServicePriority priority);
        Task<Dog> SaveDog(Guid userId, Dog dog);
        Task<Dog> SaveDog(Guid userId, Dog dog, AlviVelApiServicePriority priority);
        Task<Dog> RemoveDog(Guid userId, Guid dogId);
        Task<Dog> RemoveDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority);
        Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress);
        Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress, AlviVelApiServicePriority priority);

        Task<List<string>> GetDogOwners(Guid userId, Guid dogId);
        Task<List<string>> GetDogOwners(Guid userId, Guid dogId, AlviVelApiServicePriority priority);

        Task<List<DogBreed>> GetBreeds();
        Task<List<DogBreed>> GetBreeds(AlviVelApiServicePriority priority);
        /// <summary>
        /// This GetBreeds form takes a breed list and returns IList, whereas the parameterless form
        /// returns List.
        /// </summary>
        Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds);
        Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds, AlviVelApiServicePriority priority);

        Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent);
        Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent, AlviVelApiServicePriority priority);

        Task<Settings> GetSettings();
        Task<Settings> GetSettings(AlviVelApiServicePriority priority);

        void Clear();

        /// <summary>
        /// AuthErrors has a public setter, so callers can replace the whole list as well as read
        /// it.
        /// </summary>
        IList<AuthError> AuthErrors { get; set; }
    }
}
