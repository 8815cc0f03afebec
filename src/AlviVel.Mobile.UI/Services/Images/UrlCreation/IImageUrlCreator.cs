/*
 * Turns the same ImageRequest type used by IImageApi.GetImage into a URL string.
 */
using AlviVel.Common.Client;

namespace AlviVel.Mobile.UI.Services.Images.UrlCreation
{
    public interface IImageUrlCreator
    {
        string CreateUrl(ImageRequest imageRequest);
    }
}
