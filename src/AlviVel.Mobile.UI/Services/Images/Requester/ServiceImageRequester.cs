/*
 * Downloads an image sized for the device screen, writes it to its local destination and returns
 * that path. The density bucket from IScreenDensityBucketCalculator sets the size in the request.
 * IImageApi fetches the bytes, IImageLocator gives the target path and IImageSaver writes the
 * file.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Client;
using AlviVel.Common.Image;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Images.Api;
using AlviVel.Mobile.UI.Services.Images.Locator;
using AlviVel.Mobile.UI.Services.Images.Saver;
using AlviVel.Mobile.UI.Services.Images.ScreenDensity;

namespace AlviVel.Mobile.UI.Services.Images.Requester
{
    public class ServiceImageRequester : IImageRequester
    {
        private readonly IImageApi _imageApi;
        private readonly IImageSaver _imageSaver;
        private readonly IImageLocator _imageLocator;
        private readonly IScreenDensityBucketCalculator _bucketCalculator;

        public ServiceImageRequester(IImageApi imageApi, IImageSaver imageSaver, IImageLocator imageLocator, IScreenDensityBucketCalculator bucketCalculator)
        {
            _imageApi = imageApi;
            _imageSaver = imageSaver;
            _imageLocator = imageLocator;
            _bucketCalculator = bucketCalculator;
        }

        public async Task<Maybe<string>> Request(Guid imageId, ImageCategory category)
        {
            // The bucket is recomputed on every request, so the screen scale is read each time.
            var screenDensityBucket = await _bucketCalculator.Calculate();
            var request = new ImageRequest(category, imageId, screenDensityBucket.Size);

            var maybeImage = await _imageApi.GetImage(request) ;

            if (maybeImage.HasValue)
            {
                var image = maybeImage.Value;

                var location = await _imageLocator.ImageLocalDestinationPath(image);

                // The save call is synchronous and comes before the return, so a caller only gets
                // the path after the write has been attempted.
                _imageSaver.SaveImage(location, image);

                return location.ToMaybe();
            }

            // A failed download returns Nothing and writes no file.
            return Maybe<string>.Nothing;
        }
    }
}
