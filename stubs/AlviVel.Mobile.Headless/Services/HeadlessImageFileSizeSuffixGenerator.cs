// Stands in for the Android head's AndroidImageFileSizeSuffixGenerator (AlviVel.Mobile.Droid): the same suffix per Android density bucket.
using System.Collections.Generic;
using AlviVel.Mobile.UI.Services.Images.Locator;
using AlviVel.Mobile.UI.Services.Images.ScreenDensity;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// Names an image file after Android's density bucket, e.g. "-xhdpi" for a 2.0 scale screen.
    /// </summary>
    public class HeadlessImageFileSizeSuffixGenerator : IImageFileSizeSuffixGenerator
    {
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
            => bucket != null && Suffixes.TryGetValue(bucket, out var suffix) ? suffix : "-xxxhdpi";
    }
}
