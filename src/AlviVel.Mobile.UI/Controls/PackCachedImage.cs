using FFImageLoading.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// The cached image used for dog photos in the pack area.
    /// </summary>
    public class PackCachedImage : CachedImage
    {
    }
}
