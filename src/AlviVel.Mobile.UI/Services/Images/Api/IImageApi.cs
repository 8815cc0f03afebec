/*
 * Declares an async fetch of an Image for an ImageRequest, returning a Maybe.
 */
using System.Threading.Tasks;
using AlviVel.Common.Client;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Images.Api
{
    public interface IImageApi
    {
        Task<Maybe<Image>> GetImage(ImageRequest imageRequest);
    }
}
