/*
 * Declares an async Request for an image id and an ImageCategory, returning a Maybe string.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Image;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Images.Requester
{
    public interface IImageRequester
    {
        Task<Maybe<string>> Request(
            Guid imageId,
            ImageCategory category);
    }
}
