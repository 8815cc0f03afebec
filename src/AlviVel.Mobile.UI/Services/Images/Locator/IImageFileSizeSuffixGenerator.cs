/*
 * Maps a ScreenDensityBucket, the type that IScreenDensityBucketCalculator.Calculate returns, to a
 * string suffix.
 */
using AlviVel.Mobile.UI.Services.Images.ScreenDensity;

namespace AlviVel.Mobile.UI.Services.Images.Locator
{
    public interface IImageFileSizeSuffixGenerator
    {
        string MakeSuffix(ScreenDensityBucket bucket);
    }
}
