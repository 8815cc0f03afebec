namespace AlviVel.Mobile.Utilities
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using PCLStorage;

    /// <summary>
    /// Local storage helpers for the profile photos.
    /// </summary>
    public class PhotoHelper
    {
        /// <summary>
        /// The prefix to check, for testing if each file is a 
        /// profile photo of the user.
        /// </summary>
        private const string PROFILE_PHOTO_PREFIX = "dog-photo-";

        /// <summary>
        /// The only allowed extension for profile photos.
        /// </summary>
        private const string PROFILE_PHOTO_EXTENSION = "jpg";

        /// <summary>
        /// Gets the user profile photo data from the local storage, if it is found.
        /// </summary>
        /// <returns>The local photo.</returns>
        /// <param name="photoId">Profile photo Id.</param>
        public async Task<byte[]> GetLocalPhoto(Guid? photoId)
        {
            // A null or empty id returns null without touching storage. Only the id is checked
            // here, not whether the file exists.
            if (!photoId.HasValue || photoId.Value == Guid.Empty)
            {
                return null;
            }

            var photoFolder = await GetPhotoFolder();
            var photoFile = await photoFolder.GetFileAsync(GetPhotoFilename(photoId.Value));

            using (Stream readStream = await photoFile.OpenAsync(PCLStorage.FileAccess.Read))
            {
                long fileSize = readStream.Length;
                byte[] data = new byte[fileSize];
                await readStream.ReadAsync(data, 0, (int)fileSize);
                return data;
            }
        }

        /// <summary>
        /// Determines if the specified photoID exists in local storage.
        /// </summary>
        /// <returns><c>true</c> if photoID exists; otherwise, <c>false</c>.</returns>
        /// <param name="photoId">Profile photo Id.</param>
        public async Task<bool> HasLocalPhoto(Guid? photoId)
        {
            try
            {
                if (!photoId.HasValue)
                {
                    throw new Exception("photoId has no value when checking if it exists locally");
                }

                var photoFolder = await GetPhotoFolder();
                // Existence is checked without creating the file. Any exception in
                // this block, including the null-id one above, yields true.
                var existence = await photoFolder.CheckExistsAsync(GetPhotoFilename(photoId.Value));
                return existence == ExistenceCheckResult.FileExists;
            }
            catch (Exception)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the user profile photo data into the local storage.
        /// </summary>
        /// <returns>The task to await.</returns>
        /// <param name="photoId">Profile photo Id.</param>
        /// <param name="photoData">Photo binary data.</param>
        public async Task PutLocalPhoto(Guid? photoId, byte[] photoData)
        {
            // A null id is skipped silently. Unlike GetLocalPhoto, Guid.Empty is not rejected and
            // gets a file of its own.
            if (!photoId.HasValue)
            {
                return;
            }

            var photoFolder = await GetPhotoFolder();
            // ReplaceExisting means a later put for the same id overwrites the earlier photo.
            var photoFile = await photoFolder.CreateFileAsync(GetPhotoFilename(photoId.Value), CreationCollisionOption.ReplaceExisting);

            using (Stream writeStream = await photoFile.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                await writeStream.WriteAsync(photoData, 0, photoData.Length);
            }
        }

        /// <summary>
        /// Puts a local photo by reading from a stream.
        /// </summary>
        /// <returns>The task to await.</returns>
        /// <param name="photoId">The photo Id.</param>
        /// <param name="photoStream">The stream of photo data to read.</param>
        public async Task PutLocalPhoto(Guid? photoId, Stream photoStream)
        {
            if (!photoId.HasValue)
            {
                return;
            }

            var photoFolder = await GetPhotoFolder();
            var photoFile = await photoFolder.CreateFileAsync(GetPhotoFilename(photoId.Value), CreationCollisionOption.ReplaceExisting);

            using (Stream writeStream = await photoFile.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                // photoStream is read from its current position and is not disposed here; the
                // caller keeps ownership.
                await photoStream.CopyToAsync(writeStream);
            }
        }

        /// <summary>
        /// Get the name of this profile photo file by appending the prefix
        /// and the extension to the filename.
        /// </summary>
        /// <returns>The photo filename.</returns>
        /// <param name="photoId">The Id of the profile photo.</param>
        private string GetPhotoFilename(Guid photoId)
        {
            // The Guid uses its default hyphenated format between the prefix and ".jpg", so each
            // id maps to exactly one file name.
            return $"{PROFILE_PHOTO_PREFIX}{photoId}.{PROFILE_PHOTO_EXTENSION}";
        }

        /// <summary>
        /// Gets the photo folder.
        /// </summary>
        /// <returns>The photo folder.</returns>
        private async Task<IFolder> GetPhotoFolder()
        {
            // Creates the "photos" folder in app local storage on first use and opens it
            // afterwards. The folder is looked up again on every call.
            return await FileSystem.Current.LocalStorage.CreateFolderAsync("photos", CreationCollisionOption.OpenIfExists);
        }
    }
}
