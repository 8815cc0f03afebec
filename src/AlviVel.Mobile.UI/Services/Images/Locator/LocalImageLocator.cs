/*
 * Works out where a downloaded image is stored on this device. Both Locate and
 * ImageLocalDestinationPath build the file name from the image id and the current density suffix,
 * then make sure the Images folder exists. Locate finds a saved file of that name with any
 * extension. ImageLocalDestinationPath picks the extension from the content type.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.FileSystem;
using AlviVel.Mobile.UI.Services.Images.ScreenDensity;

namespace AlviVel.Mobile.UI.Services.Images.Locator
{
    /// <summary>
    /// Keeps downloaded images in an Images folder under the app's local data. A file is named after
    /// the image id and the suffix of this screen's density bucket, so an image downloaded for another
    /// density is not reused.
    /// </summary>
    public class LocalImageLocator : IImageLocator
    {
        private const string ImagesFolderName = "Images";

        private readonly IFileSystem _fileSystem;
        private readonly IScreenDensityBucketCalculator _bucketCalculator;
        private readonly IImageFileSizeSuffixGenerator _suffixGenerator;

        public LocalImageLocator(IFileSystem fileSystem, IScreenDensityBucketCalculator bucketCalculator, IImageFileSizeSuffixGenerator suffixGenerator)
        {
            _fileSystem = fileSystem;
            _bucketCalculator = bucketCalculator;
            _suffixGenerator = suffixGenerator;
        }

        /// <summary>
        /// Computed on each read, under the platform's local application data folder.
        /// </summary>
        private static string ImagesDirectory =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ImagesFolderName);

        public async Task<Maybe<string>> Locate(Guid imageId)
        {
            // The density bucket is calculated before the search, so the file name depends on the
            // current screen.
            var fileName = await FileNameWithoutExtension(imageId);

            // Makes sure the folder exists before it is searched.
            _fileSystem.CreateDirectory(ImagesDirectory);

            // The ".*" pattern matches the name with any extension; when several match, the first
            // listed is taken.
            return _fileSystem
                .GetFileNamesFromSearchPattern(ImagesDirectory, fileName + ".*")
                .FirstOrDefault()
                .ToMaybe();
        }

        public async Task<string> ImageLocalDestinationPath(Image image)
        {
            var fileName = await FileNameWithoutExtension(image.Id);

            // Makes sure the folder exists before a file is written into it.
            _fileSystem.CreateDirectory(ImagesDirectory);

            return Path.Combine(ImagesDirectory, fileName + ExtensionFor(image.ContentType));
        }

        private async Task<string> FileNameWithoutExtension(Guid imageId)
        {
            var bucket = await _bucketCalculator.Calculate();

            // The "N" format gives 32 hex digits with no hyphens, and the bucket suffix is
            // appended after them.
            return imageId.ToString("N") + _suffixGenerator.MakeSuffix(bucket);
        }

        private static string ExtensionFor(string contentType)
        {
            // The null-conditional sends a null content type to the default, and lower-casing
            // makes the match case-insensitive.
            switch (contentType?.ToLowerInvariant())
            {
                case "image/png":
                    return ".png";
                case "image/jpeg":
                // Both "image/jpeg" and "image/jpg" get ".jpg".
                case "image/jpg":
                    return ".jpg";
                case "image/gif":
                    return ".gif";
                case "image/webp":
                    return ".webp";
                default:
                    // Any other type is saved with ".img"; Locate still finds it because it
                    // searches by any extension.
                    return ".img";
            }
        }
    }
}
