/*
 * Screen-density buckets for images, from low up to extra-extra-extra high.
 */
namespace AlviVel.Common.Image
{
    public enum ImageSize
    {
        Ldpi,
        Mdpi,
        Hdpi,
        Xhdpi,
        Xxhdpi,
        Xxxhdpi
    }
}
