/*
 * Builds the relative image URL from the category name, the image guid and the requested size,
 * joined with the platform's directory separator, e.g.
 * Category/PartnerLogo/Image/<guid>?size=<size>.
 */
using System.IO;
using AlviVel.Common.Client;

namespace AlviVel.Mobile.UI.Services.Images.UrlCreation {
    public class ImageUrlCreator : IImageUrlCreator {
        public string CreateUrl(ImageRequest imageRequest) {
            return Path.Combine("Category", System.Enum.GetName(typeof(Common.Image.ImageCategory), imageRequest.Category), "Image", $"{imageRequest.ImageGuid}?size={imageRequest.Size}");
        }
    }
}
