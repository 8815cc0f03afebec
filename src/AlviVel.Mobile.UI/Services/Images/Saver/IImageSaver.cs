/*
 * Declares a synchronous SaveImage that takes a path and an Image.
 */
namespace AlviVel.Mobile.UI.Services.Images.Saver
{
    public interface IImageSaver
    {
        void SaveImage(string path, Image image);
    }
}
