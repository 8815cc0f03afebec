/*
 * Fills in data related to mobile models: a dog's membership through the SDK's domain store, its
 * breed and monitor from the local database, and its profile photo from local storage or the API.
 * It also finds the newest server-modified time in a set of items and checks whether an activity
 * day is empty. The SDK is passed in, but every other service is resolved from AlviVelIoC at call
 * time. Several methods write the loaded value back onto the dog they are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.Extensions
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Looks up the domain dog by the mobile dog's Id, then looks up its membership. Nothing is
        /// returned if the dog is null, the domain dog is not found, or it has no membership id.
        /// </summary>
        public static async Task<Maybe<Membership>> GetMembership(this Dog dog, IValvoLiodk sdk)
        {
            if (dog == null)
            {
                return Maybe<Membership>.Nothing;
            }

            var domainSdk = sdk.Domain;

            var dbDog = await domainSdk.Get<AlviVel.Common.Domain.Dog>(dog.Id);
            if (!dbDog.HasValue)
            {
                return Maybe<Membership>.Nothing;
            }

            return dbDog.Value.MembershipId.HasValue ? await domainSdk.Get<Membership>(dbDog.Value.MembershipId.Value.Id) : Maybe<Membership>.Nothing;
        }

        /// <summary>
        /// Loads DogBreed only when it is unset, and returns true only when it did so. A breed id
        /// not found locally falls back to the mixed-breed medium breed id.
        /// </summary>
        public static async Task<bool> LoadBreedFromBreedId(this Dog dog)
        {
            // The dog itself is not null-checked, so a null dog throws here.
            if (dog.DogBreed == null)
            {
                //find out the breed from id
                IAlviVelDatabase database = AlviVelIoC.Resolve<IAlviVelDatabase>();
                ILogger logger = AlviVelIoC.Resolve<ILogger>();

                DogBreed breed = await database.DogBreedRepository.GetBreedById(dog.DogBreedId);
                if (breed == null)
                {
                    logger.Log(LogLevel.Warn, nameof(ModelExtensions), "Breed cannot be found for local dog, setting to default breed", dog.Id, dog.DogBreedId);
                    breed = await database.DogBreedRepository.GetBreedById(AlviVel.Common.Legacy.DTO.DogBreed.MixedBreedMedium.Id);
                }

                dog.DogBreed = breed;
                return true;

            }

            return false;
        }

        /// <summary>
        /// Returns true whenever the lookup ran, even if the repository found no monitor for the
        /// id. It returns false when Monitor was already set or MonitorId is null.
        /// </summary>
        public static async Task<bool> LoadMonitorFromMonitorId(this Dog dog)
        {
            if (dog.Monitor == null)
            {
                //There is a strange situation where  a Dog object wants the monitordetails even when there is no monitor assigned
                //Which then has to make a local database call to find out there is no monitor 
                //Only look up the monitor if there is a monitor id to look it up with
                if (dog.MonitorId != null)
                {
                    //find out the monitor from id
                    IAlviVelDatabase database = AlviVelIoC.Resolve<IAlviVelDatabase>();

                    dog.Monitor = await database.MonitorRepository.GetMonitorById(dog.MonitorId);
                    return true;
                }
            }

            return false;
        }

      
        /// <summary>
        /// Returns Undefined for null or empty input; otherwise it returns the newest
        /// ServerModified, truncated to whole seconds.
        /// </summary>
        public static UtcTime FindLatestServerModifiedItem<T>(this IEnumerable<T> items, bool roundDownMilliseconds = true) where T : IBaseModel
        {
            if (items == null || items.Count() == 0)
            {
                return UtcTime.Undefined;
            }

            // Sorting ServerModified descending puts the newest item first.
            var item = items.OrderByDescending(x => x.ServerModified).FirstOrDefault();

            // The value becomes a DateTime so tick arithmetic can drop the sub-second part. For
            // example, 12:00:05.750 has 7,500,000 ticks past the second (10,000,000 per second)
            // removed, giving 12:00:05.000.
            var itemServerModified = item != null ? TimeConvert.ToDateTime(item.ServerModified) : DateTime.MinValue;

            // subtract ticks below seconds from last modified so that milliseconds past is always rounded down
            var lastModified = item != null ? itemServerModified.AddTicks(-(itemServerModified.Ticks % 10000000)) : itemServerModified;

            return TimeConvert.ToUtcTime(lastModified);
        }

        /// <summary>
        /// An ActivityDay counts as empty only when both Date and LastModified are null.
        /// </summary>
        public static bool IsEmpty(this ActivityDay day)
        {
            try
            {
                return day.Date == null && day.LastModified == null;
            }
            catch (Exception ex)
            {
                // A null day rethrows the original exception. Any other failure is logged and the
                // day is reported as not empty.
                if (day == null)
                {
                    throw;
                }

                ILogger logger = AlviVelIoC.Resolve<ILogger>();
                logger.Log(LogEntry.Error(day, LogData.Create(ex, $"Problem checking if an ActivityDay is Empty for {day.Date}/{day.DogId}", day)));
            }
            return false;
        }

        /// <summary>
        /// Returns the photo bytes and also stores them on dog.ProfilePhoto. It tries the local
        /// photo store first and downloads only when connected and nothing usable was found
        /// locally. Any exception is logged, and null is then returned and stored.
        /// </summary>
        public static async Task<byte[]> GetProfilePhoto(this Dog dog)
        {
            // A missing id or an empty Guid means there is no photo, so ProfilePhoto is cleared
            // before returning.
            if (!dog.ProfilePhotoId.HasValue || dog.ProfilePhotoId.Value == Guid.Empty)
            {
                dog.ProfilePhoto = null;
                return null;
            }

            byte[] result = null;

            try
            {
                var photoBytes = default(byte[]);

                // look for local first
                var photoHelper = new PhotoHelper();
                if (await photoHelper.HasLocalPhoto(dog.ProfilePhotoId))
                {
                    photoBytes = await photoHelper.GetLocalPhoto(dog.ProfilePhotoId);
                }

                // if local image is not found or it is empty
                if (photoBytes?.Count() == 0)
                {
                    // photoBytes?.Count() is null when nothing was read, and null == 0 is false,
                    // so only a zero-length array reaches here. Nulling it lets the remote fetch
                    // run.
                    photoBytes = null;
                }

                // look for remote
                if (AlviVelIoC.Resolve<IConnectivity>().IsConnected && photoBytes == null)
                {
                    // The API call takes the user id from application state plus the dog and photo
                    // ids, at foreground priority.
                    IApplicationState applicationState = AlviVelIoC.Resolve<IApplicationState>();
                    using (var imageStream = await AlviVelIoC.Resolve<IAlviVelApiService>().GetDogPhoto(applicationState.UserId, dog.Id, dog.ProfilePhotoId.Value, AlviVelApiServicePriority.Foreground))
                    {
                        // The stream is copied into memory at most 16 KB per read until Read
                        // returns 0. For example, a 40 KB photo needs at least three reads.
                        var buffer = new byte[16 * 1024];
                        using (var ms = new MemoryStream())
                        {
                            int read;
                            while ((read = imageStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                ms.Write(buffer, 0, read);
                            }
                            photoBytes = ms.ToArray();
                        }

                        // persist photo after successfully downloading
                        if (photoBytes?.Count() > 0)
                        {
                            // Saving the download locally lets the next call take the local
                            // branch.
                            await photoHelper.PutLocalPhoto(dog.ProfilePhotoId, photoBytes);
                        }
                    }
                }

                result = photoBytes;
            }
            catch (Exception ex)
            {
                AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(new object(), LogData.Create(ex, $"Error when loading local photo for Dog Id: {dog.Id} Photo Id: {dog.ProfilePhotoId}")));
            }

            dog.ProfilePhoto = result;
            return result;
        }
    }
}
