/*
 * A base page that switches off the iOS safe area, which AlviVelBasePage turns on, and keeps the
 * default background.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages
{
    public class OrangeNavWhiteContentBasePage<T> : AlviVelBasePage<T>
        where T : AlviVelPageModel, IBasePageModel
    {
        public OrangeNavWhiteContentBasePage()
        {
            UseOrangeBackground = false;
            UseXFSafeArea = false;
        }
    }
}
