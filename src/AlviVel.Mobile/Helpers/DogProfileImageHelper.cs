/*
 * Picks an image source for a dog's profile picture from the photo state on the dog. Photo bytes
 * already on the dog are shown directly. A dog with neither a photo id nor bytes gets the bundled
 * default image. A dog with an id but no bytes has its photo fetched synchronously through
 * GetPhotoStream. Any exception along the way is logged as a warning and also yields the default
 * image.
 */
using AlviVel.Mobile.Extensions;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Models;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using AlviVel.Mobile.Utilities;
using System.Linq;
using AlviVel.Common.Shared;

namespace AlviVel.Mobile.Helpers
{
    public static class DogProfileImageHelper
    {
        /// <summary>
        /// Loads the AlviVel image source.
        /// </summary>
        /// <returns>The AlviVel image source.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="dog">Dog.</param>
        /// <param name="logger">Logger.</param>
        public static ImageSource LoadAlviVelImageSource(object sender, Dog dog, ILogger logger)
        {
            string defaultImage = "DogProfile/profileDefault.png";

            ImageSource imageSource = null;
            try
            {
                // Only three combinations are handled; bytes present without a photo id match no
                // branch, so null is returned.
                if (dog.ProfilePhotoId.HasValue && dog.ProfilePhoto != null)
                {
                    // The factory wraps the same byte array in a new stream each time the image
                    // source asks for one.
                    imageSource = ImageSource.FromStream(() => new MemoryStream(dog.ProfilePhoto));
                }
                else if (!dog.ProfilePhotoId.HasValue && dog.ProfilePhoto == null)
                {
                    imageSource = ImageSource.FromFile(defaultImage);
                }
                else if (dog.ProfilePhotoId.HasValue && dog.ProfilePhoto == null)
                {
                    imageSource = GetPhotoStream(sender, dog, logger);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogEntry.Warn(sender, LogData.Create(ex, "Problem loading image source for image on tier change view")));
                imageSource = ImageSource.FromFile(defaultImage);
            }

            return imageSource;
        }


        /// <summary>
        /// Gets the photo stream.
        /// </summary>
        /// <returns>The photo stream.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="dog">Dog.</param>
        /// <param name="logger">Logger.</param>
        static ImageSource GetPhotoStream(object sender, Dog dog, ILogger logger)
        {
            byte[] downloadData = null;

            try
            {
                // load photo image for dog
                downloadData = Task.Run(() =>
                {
                    try
                    {
                        return dog.GetProfilePhoto().Result;
                    }
                    catch
                    {
                        return null;
                    }
                }).Result;
            }
            catch
            {
                logger.Log(LogEntry.Debug(sender, $"Error when trying to load a dog profile photo for dog {dog.Id} {dog.Name}"));
            }

            // An empty array is treated as a failed download, the same as null.
            if (downloadData != null && downloadData.Any())
            {
                return ImageSource.FromStream(() => new MemoryStream(downloadData));
            }

            // The exception is caught by LoadAlviVelImageSource, which then falls back to the
            // default image.
            throw new Exception($"Problem downloading dog photo image {dog.ProfilePhotoId} for dog {dog.Id} {dog.Name}, will render default.");
        }

    }
}
