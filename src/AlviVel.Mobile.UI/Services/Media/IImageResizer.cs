/*
 * Resizes a Plugin.Media MediaFile to a width and height, returning the result as bytes.
 */
using Plugin.Media.Abstractions;

namespace AlviVel.Mobile.UI.Services.Media
{
    public interface IImageResizer
    {
        byte[] Resize(MediaFile file, float width, float height);
    }
}
