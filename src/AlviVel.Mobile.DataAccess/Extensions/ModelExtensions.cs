/*
 * Extension helpers for the Dog model and for base models. They fill a dog's breed, monitor and
 * profile photo on demand from repositories, the local photo cache or the API, and they find the
 * latest server modification time in a set of items. The logger, connectivity, application state
 * and API client are resolved from StaticServiceProvider at call time rather than passed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database.DogBreed;
using AlviVel.Mobile.DataAccess.Database.Monitor;
using AlviVel.Mobile.DataAccess.Helpers;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities;

namespace AlviVel.Mobile.DataAccess.Extensions
{
    public static class ModelExtensions
    {
        public static async Task<bool> LoadBreedFromBreedId(this Dog dog, IDogBreedRepository breedRepository)
        {
            // Returns true whenever a lookup was made, even if the default-breed lookup also
            // returns null and DogBreed stays null; false means a breed was already loaded.
            if (dog.DogBreed == null)
            {
                var breed = await breedRepository.GetBreedById(dog.DogBreedId);

                if (breed == null)
                {
                    var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                    logger.Log(LogLevel.Error, nameof(ModelExtensions),
                        "Breed cannot be found for local dog, setting to default breed", dog.Id, dog.DogBreedId);

                    breed = await breedRepository.GetBreedById(Common.Legacy.DTO.DogBreed.MixedBreedMedium.Id);
                }

                dog.DogBreed = breed;
                return true;
            }

            return false;
        }

        public static async Task<bool> LoadMonitorFromMonitorId(this Dog dog, IMonitorRepository monitorRepository)
        {
            // Returns true whenever a lookup was made, including when the repository finds no
            // monitor and Monitor is set to null.
            if (dog.Monitor == null && dog.MonitorId.HasValue)
            {
                dog.Monitor = await monitorRepository.GetMonitorById(dog.MonitorId);
                return true;
            }

            return false;
        }

        public static UtcTime FindLatestServerModifiedItem<T>(this IEnumerable<T> items,
            bool roundDownMilliseconds = true)
            where T : IBaseModel
        {
            if (items == null || items.Count() == 0) return UtcTime.Undefined;

            var longestRecordedItem = items.OrderByDescending(x => x.ServerModified).FirstOrDefault();

            // Sub-second ticks are removed: 12:00:05.750 has 7,500,000 ticks past the second, and
            // subtracting them gives 12:00:05.000. A null top item gives DateTime.MinValue.
            var maxDateTime =
                longestRecordedItem == null
                    ? DateTime.MinValue
                    : longestRecordedItem.ServerModified.ToDateTime()
                        .AddTicks
                        (-(longestRecordedItem.ServerModified.ToDateTime()
                            .Ticks % TimeSpan.TicksPerSecond)); // Round back to remove

            return maxDateTime.ToUtcTime();
        }

        public static async Task<byte[]> GetProfilePhoto(this Dog dog)
        {
            // A missing or empty id clears ProfilePhoto and returns null without touching the
            // cache or the network.
            if (!dog.ProfilePhotoId.HasValue || dog.ProfilePhotoId.Value == Guid.Empty)
            {
                dog.ProfilePhoto = null;
                return null;
            }

            byte[] result = null;

            try
            {
                byte[] photoBytes = null;
                var photoHelper = new Helpers.PhotoHelper();
                // HasLocalPhoto reports true when its own check fails, so GetLocalPhoto may throw
                // here; such an exception is caught below and leaves the result null.
                if (await photoHelper.HasLocalPhoto(dog.ProfilePhotoId))
                    photoBytes = await photoHelper.GetLocalPhoto(dog.ProfilePhotoId);

                // An empty cached file counts as missing, so the photo is downloaded again when
                // the device is online.
                if (photoBytes == null || photoBytes.Count() == 0) photoBytes = null;


                var connectivity = StaticServiceProvider.GetRequiredService<IConnectivity>();
                if (connectivity.IsConnected && photoBytes == null)
                {
                    var state = StaticServiceProvider.GetRequiredService<IApplicationState>();
                    var api = StaticServiceProvider.GetRequiredService<IAlviVelApiService>();

                    using (var imageStream = await api.GetDogPhoto(state.UserId, dog.Id,
                        dog.ProfilePhotoId.Value, Utilities.Constants.AlviVelApiServicePriority.Default))
                    {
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

                        // Only non-empty downloads are written to the cache, so an empty response
                        // is not stored.
                        if (photoBytes != null && photoBytes.Count() > 0)
                            await photoHelper.PutLocalPhoto(dog.ProfilePhotoId, photoBytes);
                    }
                }

                // Assigned only after the download and caching finish, so an exception in either
                // step discards any bytes already read and the dog gets a null photo.
                result = photoBytes;
            }
            catch (Exception ex)
            {
                var logger = StaticServiceProvider.GetRequiredService<ILogger>();
                logger.Log(LogEntry.Error(new object(),
                    LogData.Create(ex,
                        $"Error when loading local photo for Dog Id: {dog.Id} Photo Id: {dog.ProfilePhotoId}")));
            }

            dog.ProfilePhoto = result;

            return result;
        }
    }
}
