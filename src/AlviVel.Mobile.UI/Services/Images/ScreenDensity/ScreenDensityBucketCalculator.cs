/*
 * Maps the device display scale to the smallest density bucket whose target scale is at least that
 * scale, and falls back to Xxxhdpi.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.Images.ScaleAccessor;

namespace AlviVel.Mobile.UI.Services.Images.ScreenDensity {
    public class ScreenDensityBucketCalculator : IScreenDensityBucketCalculator {
        private readonly IScreenScaleAccessor _scaleAccessor;

        public ScreenDensityBucketCalculator(IScreenScaleAccessor scaleAccessor)
        {
            _scaleAccessor = scaleAccessor;
        }

        public async Task<ScreenDensityBucket> Calculate() {
            var scale = await _scaleAccessor.GetScreenScale();

            var returnBucket = ScreenDensityBucket.Xxxhdpi;

            // A zero or negative scale returns Xxxhdpi without scanning the buckets.
            if (scale <= 0) return returnBucket;

            // Example: scale 2.6 passes Ldpi through Xhdpi and stops at Xxhdpi (3.0). Scale 5.0
            // never breaks, so the last bucket, Xxxhdpi, is kept.
            foreach (var bucket in ScreenDensityBucket.AllOrderedBuckets())
            {
                returnBucket = bucket;
                if (scale <= bucket.TargetScale)
                {
                    break;
                }
            }
                
            return returnBucket;
        }
    }
}
