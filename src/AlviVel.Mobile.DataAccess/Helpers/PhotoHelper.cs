/*
 * Stores and reads dog profile photos as files named dog-photo-{id}.jpg in a photos folder under
 * PCLStorage local storage, creating that folder on first use. Every public method runs its file
 * work inside PerformTaskUnderLock, which holds a static SemaphoreSlim with one slot, so all
 * PhotoHelper instances in the process take turns on the cache. The lock is not reentrant, so code
 * running under it must not call another public method of this class.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PCLStorage;
using FileAccess = PCLStorage.FileAccess;

namespace AlviVel.Mobile.DataAccess.Helpers
{
    public class PhotoHelper
    {
        private const string PROFILE_PHOTO_PREFIX = "dog-photo-";
        private const string PROFILE_PHOTO_EXTENSION = "jpg";

        /// <summary>
        /// Static, so separate instances, such as those created for each photo load, share one
        /// lock.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        public async Task<byte[]> GetLocalPhoto(Guid? photoId)
        {
            return await PerformTaskUnderLock(async () =>
            {
                // A null or empty id gives null without touching storage.
                if (!photoId.HasValue || photoId.Value == Guid.Empty) return null;

                var folder = await GetPhotoFolder();

                var file = await folder.GetFileAsync(GetPhotoFilename(photoId.Value));

                using (var readStream = await file.OpenAsync(FileAccess.Read))
                {
                    // The buffer is sized to the whole file, and the length is cast to int for the
                    // read.
                    var length = readStream.Length;
                    var streamBuffer = new byte[length];

                    await readStream.ReadAsync(streamBuffer, 0, (int) length);
                    return streamBuffer;
                }
            });
        }

        /// <summary>
        /// Existence is checked without creating the file. Any exception, including a null id, is
        /// treated as the photo being present.
        /// </summary>
        public async Task<bool> HasLocalPhoto(Guid? photoId)
        {
            return await PerformTaskUnderLock(async () =>
            {
                try
                {
                    if (!photoId.HasValue)
                        throw new Exception("photoId has no value when checking if it exists locally");

                    var folder = await GetPhotoFolder();
                    return await folder.CheckExistsAsync(GetPhotoFilename(photoId.Value)) == ExistenceCheckResult.FileExists;
                }
                catch (Exception)
                {
                    // ignored
                }

                return true;
            });
        }

        public async Task PutLocalPhoto(Guid? photoId, byte[] photoData)
        {
            await PerformTaskUnderLock(async () =>
            {
                // A null id returns without writing anything.
                if (!photoId.HasValue) return;

                var folder = await GetPhotoFolder();

                // ReplaceExisting overwrites any earlier photo stored under the same id.
                var file = await folder.CreateFileAsync(GetPhotoFilename(photoId.Value),
                    CreationCollisionOption.ReplaceExisting);

                using (var writeStream = await file.OpenAsync(FileAccess.ReadAndWrite))
                {
                    await writeStream.WriteAsync(photoData, 0, photoData.Length);
                }
            });
        }

        public async Task PutLocalPhoto(Guid? photoId, System.IO.Stream photoStream)
        {
            await PerformTaskUnderLock(async () =>
            {
                if (!photoId.HasValue) return;

                var folder = await GetPhotoFolder();

                var file = await folder.CreateFileAsync(GetPhotoFilename(photoId.Value),
                    CreationCollisionOption.ReplaceExisting);

                using (var writeStream = await file.OpenAsync(FileAccess.ReadAndWrite))
                {
                    // Copies from the stream's current position to its end.
                    await photoStream.CopyToAsync(writeStream);
                }
            });
        }

        private string GetPhotoFilename(Guid photoId)
        {
            return $"{PROFILE_PHOTO_PREFIX}{photoId}.{PROFILE_PHOTO_EXTENSION}";
        }

        private async Task PerformTaskUnderLock(Func<Task> action)
        {
            // The semaphore is released in finally, so an exception in the action cannot leave the
            // lock held and block later photo calls.
            await Semaphore.WaitAsync();

            try
            {
                await action.Invoke();
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Works like the non-generic overload but also carries the action's result out after the
        /// lock is released.
        /// </summary>
        private async Task<T> PerformTaskUnderLock<T>(Func<Task<T>> func)
        {
            await Semaphore.WaitAsync();

            T result;
            try
            {
                result = await func.Invoke();
            }
            finally
            {
                Semaphore.Release();
            }

            return result;
        }

        private async Task<IFolder> GetPhotoFolder()
        {
            var rootFolder = FileSystem.Current.LocalStorage;
            // OpenIfExists lets repeated calls reuse the existing folder instead of failing or
            // replacing it.
            var folder = await rootFolder.CreateFolderAsync("photos", CreationCollisionOption.OpenIfExists);

            return folder;
        }
    }
}
