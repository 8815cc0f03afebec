using System;
using System.IO;
using Android.Graphics;
using AlviVel.Mobile.UI.Services.Media;
using Plugin.Media.Abstractions;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Scales a photo down, keeping its proportions, so that it fits inside width by height, and
    /// returns it as JPEG bytes. A photo that cannot be read gives null.
    /// </summary>
    public class ImageResizer : IImageResizer
    {
        private const int JpegQuality = 90;

        public byte[] Resize(MediaFile file, float width, float height)
        {
            if (file == null || string.IsNullOrEmpty(file.Path) || width <= 0 || height <= 0)
            {
                return null;
            }

            using (var original = BitmapFactory.DecodeFile(file.Path))
            {
                if (original == null)
                {
                    return null;
                }

                // Only ever shrinks: e.g. 3000x2000 into 600x600 gives 600x400.
                var scale = Math.Min(1f, Math.Min(width / original.Width, height / original.Height));
                var targetWidth = Math.Max(1, (int)Math.Round(original.Width * scale));
                var targetHeight = Math.Max(1, (int)Math.Round(original.Height * scale));

                using (var resized = Bitmap.CreateScaledBitmap(original, targetWidth, targetHeight, true))
                using (var stream = new MemoryStream())
                {
                    resized.Compress(Bitmap.CompressFormat.Jpeg, JpegQuality, stream);
                    return stream.ToArray();
                }
            }
        }
    }
}
