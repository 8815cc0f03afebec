/*
 * Declares an async Locate that returns a Maybe path for an image id, and an async destination
 * path for an Image.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Images.Locator
{
    public interface IImageLocator
    {
        Task<Maybe<string>> Locate(Guid imageId);
        Task<string> ImageLocalDestinationPath(Image image);
    }
}
