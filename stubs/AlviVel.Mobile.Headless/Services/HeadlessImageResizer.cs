// Stands in for the Android head's ImageResizer (AlviVel.Mobile.Droid): no imaging library here, so the photo's bytes are returned unchanged.
using System.IO;
using AlviVel.Mobile.UI.Services.Media;
using Plugin.Media.Abstractions;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// As on Android, a missing photo or a size that is not positive gives null.
    /// </summary>
    public class HeadlessImageResizer : IImageResizer
    {
        public byte[] Resize(MediaFile file, float width, float height)
        {
            if (file == null || string.IsNullOrEmpty(file.Path) || width <= 0 || height <= 0 || !File.Exists(file.Path))
                return null;

            return File.ReadAllBytes(file.Path);
        }
    }
}
