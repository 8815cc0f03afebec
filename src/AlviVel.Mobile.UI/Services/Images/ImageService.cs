/*
 * Finds a local file path for an image id and passes it to a callback. If the image is already
 * stored, the callback gets the path at once; otherwise the image is downloaded in the background.
 * Each lookup is queued on one static QueueLock, so lookups from all instances run one at a time.
 * Downloads go through IImageRequester and always ask for the PartnerLogo category.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Async;
using AlviVel.Common.Image;
using AlviVel.Common.Locking;
using AlviVel.Mobile.UI.Services.Images.Locator;
using AlviVel.Mobile.UI.Services.Images.Requester;

namespace AlviVel.Mobile.UI.Services.Images {
    public class ImageService : IImageService {
        private readonly IImageLocator _imageLocator;
        private readonly IImageRequester _imageRequester;
        private readonly BackgroundTasks _backgroundTasks;

        public ImageService(IImageLocator imageLocator, IImageRequester imageRequester, BackgroundTasks backgroundTasks)
        {
            _imageLocator = imageLocator;
            _imageRequester = imageRequester;
            _backgroundTasks = backgroundTasks;
        }

        /// <summary>
        /// onImageSaved may run inside the queued action or later from the background task; when
        /// the download yields no path it is not called at all.
        /// </summary>
        public async Task AcquirePath(Guid imageId, Action<string> onImageSaved) {
            await _pathCheckLock.EnqueueAsyncAction(
                async () =>
                {
                    var location = await _imageLocator.Locate(imageId);

                    if (location.HasValue)
                    {
                        onImageSaved(location.Value);
                    }
                    else
                    {
                        await _backgroundTasks.StartInBackground(
                            async () =>
                            {
                                const ImageCategory imageCategory = ImageCategory.PartnerLogo;
                            
                                var imagePath = await _imageRequester.Request(imageId, imageCategory);
                                if (imagePath.HasValue)
                                {
                                    onImageSaved(imagePath.Value);
                                }
                            }
                            , nameof(AcquirePath));
                    }
                }
            );
        }
        
        /// <summary>
        /// Static, so every ImageService instance shares this one queue.
        /// </summary>
        private static readonly QueueLock _pathCheckLock = new QueueLock();
    }
}
