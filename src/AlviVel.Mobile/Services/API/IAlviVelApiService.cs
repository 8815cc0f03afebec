/*
 * Declares the remote service the app calls for accounts, users, monitors, dogs and their photos,
 * breeds, activity and step data, trace events and settings. Most operations come in pairs, one of
 * which takes an extra AlviVelApiServicePriority. GetActivityBlocksForDay and
 * GetStepBlocksByTimestamp have no priority overload, and SignOut, AuthErrors and Clear take no
 * priority at all. Activity and step queries are scoped by user and dog, then narrowed by a
 * UtcTime range, a Date range, a single month or day, or a last-modified time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.ResultTypes;
using StepBlock = AlviVel.Common.Legacy.Domain.StepBlock;

namespace AlviVel.Mobile.Services.API
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    using Settings = AlviVel.Common.Legacy.Client.API.Settings;
    /// <summary>
    /// Remote service contract; every call has an overload without a priority argument alongside
    /// one that takes a AlviVelApiServicePriority.
    /// </summary>
    public interface IAlviVelApiService
    {
        /// <summary>
        /// Returns a Guid, while the verification calls below take a Guid named authId rather than
        /// an email.
        /// </summary>
        Task<Guid> CreateUserAccount(string email, string password);

        Task<Guid> CreateUserAccount(string email, string password, AlviVelApiServicePriority priority);

        /// <summary>
        /// SignIn yields an IAuthCredentials object, whereas the other account calls here return
        /// only a Guid or a bool.
        /// </summary>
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

        /// <summary>
        /// Synchronous and without a priority overload, unlike the account calls around it.
        /// </summary>
        void SignOut();

        /// <summary>
        /// A settable list held on the service instance, so it is state shared across calls rather
        /// than a per-call result.
        /// </summary>
        IList<AuthError> AuthErrors { get; set; }

        Task<User> GetUserRemote(Guid userId);

        Task<User> GetUserRemote(Guid userId, AlviVelApiServicePriority priority);

        /// <summary>
        /// Same parameters and return type as GetUserRemote above; only the name tells the two
        /// lookups apart.
        /// </summary>
        Task<User> GetUser(Guid userId);

        Task<User> GetUser(Guid userId, AlviVelApiServicePriority priority);

        Task<User> SaveUser(User user);

        Task<User> SaveUser(User user, AlviVelApiServicePriority priority);

        /// <summary>
        /// Here a monitor is identified by its ieeeAddress string, while GetMonitor below takes
        /// Guids. The result comes wrapped in ResultOrDefault.
        /// </summary>
        Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress);

        Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress, AlviVelApiServicePriority priority);

        Task<Monitor> GetMonitor(Guid userId, Guid monitorId);

        Task<Monitor> GetMonitor(Guid userId, Guid monitorId, AlviVelApiServicePriority priority);

        /// <summary>
        /// Photo content comes back as a raw Stream addressed by three Guids. The upload call
        /// returns the updated Dog rather than a photo id.
        /// </summary>
        Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId);

        Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId, AlviVelApiServicePriority priority);

        Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream);

        Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream, AlviVelApiServicePriority priority);

        /// <summary>
        /// Attach, replace and remove each take the whole Dog and Monitor objects plus the userId,
        /// and return ResultOrDefault of Dog.
        /// </summary>
        Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor);

        Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority);

        Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor);

        Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority);

        Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor);

        Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority);

        [Obsolete]
        Task<List<Dog>> GetDogsObsolete(Guid userId);

        [Obsolete]
        Task<List<Dog>> GetDogsObsolete(Guid userId, AlviVelApiServicePriority priority);

        /// <summary>
        /// Same parameters and return type as the Obsolete GetDogsObsolete pair above.
        /// </summary>
        Task<List<Dog>> GetDogs(Guid userId);

        Task<List<Dog>> GetDogs(Guid userId, AlviVelApiServicePriority priority);

        Task<Dog> SaveDog(Guid userId, Dog dog);

        Task<Dog> SaveDog(Guid userId, Dog dog, AlviVelApiServicePriority priority);

        Task<Dog> RemoveDog(Guid userId, Guid dogId);

        Task<Dog> RemoveDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority);

        /// <summary>
        /// Ownership is shared by email address, and GetDogOwners below returns owners as plain
        /// strings.
        /// </summary>
        Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress);

        Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress, AlviVelApiServicePriority priority);

        Task<List<string>> GetDogOwners(Guid userId, Guid dogId);

        Task<List<string>> GetDogOwners(Guid userId, Guid dogId, AlviVelApiServicePriority priority);

        Task<List<DogBreed>> GetBreeds();

        Task<List<DogBreed>> GetBreeds(AlviVelApiServicePriority priority);

        /// <summary>
        /// Takes an existing breed list and returns an IList, unlike the List returned by the
        /// parameterless GetBreeds.
        /// </summary>
        Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds);

        Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds, AlviVelApiServicePriority priority);

        /// <summary>
        /// Takes the same arguments as the GetActivityMonths overload with serverModifiedDate but
        /// returns only a bool.
        /// </summary>
        Task<bool> HeadActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate);

        Task<bool> HeadActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate, AlviVelApiServicePriority priority);

        /// <summary>
        /// Takes a single Date and has no priority variant. The overloads below use a UtcTime start
        /// and end instead.
        /// </summary>
        Task<List<ActivityBlock>> GetActivityBlocksForDay(Guid userId, Guid dogId, Date date);

        Task<List<ActivityBlock>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        Task<List<ActivityBlock>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime, AlviVelApiServicePriority priority);

        /// <summary>
        /// Activity days can be fetched for a month Date or for a start and end Date range, and
        /// either form optionally takes a serviceLastModified UtcTime.
        /// </summary>
        Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month);

        Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month, AlviVelApiServicePriority priority);

        Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date date, UtcTime serviceLastModified);

        Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date date, UtcTime serviceLastModified, AlviVelApiServicePriority priority);

        Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate);

        Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate, AlviVelApiServicePriority priority);

        Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate, UtcTime serviceLastModified);

        Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate, UtcTime serviceLastModified, AlviVelApiServicePriority priority);

        Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId);

        Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId, AlviVelApiServicePriority priority);

        Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate);

        Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate, AlviVelApiServicePriority priority);

        /// <summary>
        /// Returns a UserTraceEvent of the same type as the one passed in.
        /// </summary>
        Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent);

        Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent, AlviVelApiServicePriority priority);

        Task<Settings> GetSettings();

        Task<Settings> GetSettings(AlviVelApiServicePriority priority);

        /// <summary>
        /// StepBlock here is the domain type aliased at the top of the file, not a mobile model.
        /// </summary>
        Task<List<StepBlock>> GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        Task<List<StepBlock>> GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime, AlviVelApiServicePriority priority);

        /// <summary>
        /// Same parameters as GetStepBlocks, but has no priority overload.
        /// </summary>
        Task<List<StepBlock>> GetStepBlocksByTimestamp(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        /// <summary>
        /// Synchronous and takes no arguments.
        /// </summary>
        void Clear();
    }
}
