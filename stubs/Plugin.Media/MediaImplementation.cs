// Stand-in for Xam.Plugin.Media 4.x (namespace Plugin.Media): a device whose camera and picker both give a small blank PNG written to a temporary file.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// Saves the photo under the temporary folder, in options.Directory with options.Name
        /// (its extension made .png, as the content is PNG); a photo of the same name is replaced.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string folder = Path.Combine(Path.GetTempPath(), options?.Directory ?? string.Empty);
            string name = string.IsNullOrEmpty(options?.Name) ? $"IMG_{DateTime.UtcNow:yyyyMMdd_HHmmss}" : options.Name;
            return Task.FromResult(WritePhoto(folder, Path.ChangeExtension(name, ".png")));
        }

        public Task<MediaFile> PickPhotoAsync() =>
            Task.FromResult(WritePhoto(Path.GetTempPath(), $"picked_{Guid.NewGuid():N}.png"));

        private static MediaFile WritePhoto(string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            File.WriteAllBytes(path, BlankPng.Create(16, 16));
            return new MediaFile(path);
        }
    }
}
