/*
 * Generic base page for AlviVel page models that turns off both the orange background and the
 * Xamarin.Forms safe area handling.
 */
using AlviVel.Mobile.PageModels;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages
{
    public class OrangeNavWhiteContentBasePage<T> : AlviVelBasePage<T> where T : AlviVelPageModel, IBasePageModel
    {
        public OrangeNavWhiteContentBasePage()
        {
            UseOrangeBackground = false;
            UseXFSafeArea = false;
        }
    }
}
