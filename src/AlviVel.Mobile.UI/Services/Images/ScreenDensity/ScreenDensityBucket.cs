/*
 * Defines six screen density buckets as enum-like instances. Each one pairs an ImageSize with the
 * display scale it targets, from 0.75 for Ldpi up to 4.0 for Xxxhdpi. AllOrderedBuckets yields
 * them in ascending scale, and the bucket calculator relies on that order to pick the smallest
 * bucket that covers a scale.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Enums;
using AlviVel.Common.Image;

namespace AlviVel.Mobile.UI.Services.Images.ScreenDensity {
    public sealed class ScreenDensityBucket : EnumLike<ScreenDensityBucket>
    {
        public static readonly ScreenDensityBucket Ldpi = new ScreenDensityBucket(ImageSize.Ldpi, 0.75);
        public static readonly ScreenDensityBucket Mdpi = new ScreenDensityBucket(ImageSize.Mdpi, 1.0);
        public static readonly ScreenDensityBucket Hdpi = new ScreenDensityBucket(ImageSize.Hdpi, 1.5);
        public static readonly ScreenDensityBucket Xhdpi = new ScreenDensityBucket(ImageSize.Xhdpi, 2.0);
        public static readonly ScreenDensityBucket Xxhdpi = new ScreenDensityBucket(ImageSize.Xxhdpi, 3.0);
        public static readonly ScreenDensityBucket Xxxhdpi = new ScreenDensityBucket(ImageSize.Xxxhdpi, 4.0);

        /// <summary>
        /// Private, so the six static fields above are the only instances.
        /// </summary>
        private ScreenDensityBucket(ImageSize size, double targetScale)
        {
            Size = size;
            TargetScale = targetScale;
        }

        public ImageSize Size { get; }
        public double TargetScale { get; }

        public static IEnumerable<ScreenDensityBucket> AllOrderedBuckets()
        {
            var buckets = new List<ScreenDensityBucket>
            {
                Ldpi,
                Mdpi,
                Hdpi,
                Xhdpi,
                Xxhdpi,
                Xxxhdpi
            };

            // Sorting by TargetScale keeps the result ascending even if the list above is
            // reordered.
            return buckets.OrderBy(x => x.TargetScale);
        }
    }
}
