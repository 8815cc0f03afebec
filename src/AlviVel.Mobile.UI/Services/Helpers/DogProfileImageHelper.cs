/*
 * Chooses an image source for a dog's profile picture from three cases: bytes already loaded, no
 * photo at all, or a photo id whose bytes must still be fetched. Any failure, in either method, is
 * logged and replaced by the bundled default image. Callers therefore get an image in every case
 * that reaches a branch.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Extensions;
using AlviVel.Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public static class DogProfileImageHelper
    {
        private const string ProfileImageDefault = "DogProfile/profileDefault.png"; 
        public static async Task<ImageSource> LoadAlviVelImageSource(object sender, Dog dog, ILogger logger)
        {
            ImageSource result = null;
            try
            {
                if (dog.ProfilePhotoId.HasValue && dog.ProfilePhoto != null)
                {
                    // The lambda builds a new MemoryStream each time the image source asks for a
                    // stream, so a consumed stream is never reused.
                    result = ImageSource.FromStream(() => new MemoryStream(dog.ProfilePhoto));
                }
                else if (!dog.ProfilePhotoId.HasValue && dog.ProfilePhoto == null)
                {
                    result = ImageSource.FromFile(ProfileImageDefault);
                }
                else if (dog.ProfilePhotoId.HasValue && dog.ProfilePhoto == null)
                {
                    result = await GetDogProfilePhoto(sender, dog, logger);
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogEntry.Error(sender, LogData.Create(ex, "Unable to load AlviVelImageSource. Falling back to default profile photo", dog.Id, dog.ProfilePhoto, dog.ProfilePhotoId, ProfileImageDefault)));
                result = ImageSource.FromFile(ProfileImageDefault);
            }

            // Bytes with no id match none of the branches, which leaves null here.
            return result;
        }

        private static async Task<ImageSource> GetDogProfilePhoto(object sender, Dog dog, ILogger logger)
        {
            try
            {
                byte[] result = null;
                // dog.GetProfilePhoto runs on a pool thread via Task.Run. Null or empty bytes fall
                // through to the default image below.
                await Task.Run(async () => { result = await dog.GetProfilePhoto(); });
                if (result != null && result.Any())
                {
                    return ImageSource.FromStream(() => new MemoryStream(result));
                }
            }
            catch (Exception e)
            {
                logger.Log(LogEntry.Error(sender, LogData.Create(e, "Unable to load dog profile photo. Falling back to default profile photo", dog.Id)));
            }

            return ImageSource.FromFile(ProfileImageDefault);
        }
    }
}
