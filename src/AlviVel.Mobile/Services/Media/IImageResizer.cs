/*
 * Contract for turning a picked MediaFile into resized image bytes.
 */
using Plugin.Media.Abstractions;


namespace AlviVel.Mobile.Services.Media
{
  public interface IImageResizer
  {
    byte[] Resize (MediaFile file, float width, float height);
  }
}
