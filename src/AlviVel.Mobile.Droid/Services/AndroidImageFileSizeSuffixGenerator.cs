/*
 * Turns a screen density bucket into the file-name suffix of the matching Android density
 * qualifier, with the densest bucket's suffix as the fallback.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.Services.Images.Locator;
using AlviVel.Mobile.UI.Services.Images.ScreenDensity;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Names an image file after Android's density bucket, e.g. "-xhdpi" for a 2.0 scale screen.
    /// </summary>
    public class AndroidImageFileSizeSuffixGenerator : IImageFileSizeSuffixGenerator
    {
        /// <summary>
        /// Six known buckets, each mapped to its qualifier with a leading hyphen.
        /// </summary>
        private static readonly Dictionary<ScreenDensityBucket, string> Suffixes = new Dictionary<ScreenDensityBucket, string>
        {
            { ScreenDensityBucket.Ldpi, "-ldpi" },
            { ScreenDensityBucket.Mdpi, "-mdpi" },
            { ScreenDensityBucket.Hdpi, "-hdpi" },
            { ScreenDensityBucket.Xhdpi, "-xhdpi" },
            { ScreenDensityBucket.Xxhdpi, "-xxhdpi" },
            { ScreenDensityBucket.Xxxhdpi, "-xxxhdpi" }
        };

        public string MakeSuffix(ScreenDensityBucket bucket)
        {
            // Dictionary.TryGetValue throws on a null key, so null is checked first; a null or
            // unlisted bucket gives -xxxhdpi.
            return bucket != null && Suffixes.TryGetValue(bucket, out var suffix) ? suffix : "-xxxhdpi";
        }
    }
}
