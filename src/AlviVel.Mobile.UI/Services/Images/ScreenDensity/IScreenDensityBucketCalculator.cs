/*
 * Declares an async Calculate that produces the ScreenDensityBucket consumed by
 * IImageFileSizeSuffixGenerator.MakeSuffix.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Images.ScreenDensity
{
    public interface IScreenDensityBucketCalculator
    {
        Task<ScreenDensityBucket> Calculate();
    }
}
