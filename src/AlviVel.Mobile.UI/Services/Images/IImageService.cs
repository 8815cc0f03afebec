/*
 * Declares AcquirePath, which hands the path to the onImageSaved callback rather than returning it
 * as its Task result.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Images
{
    public interface IImageService
    {
        Task AcquirePath(Guid imageId, Action<string> onImageSaved);
    }
}
