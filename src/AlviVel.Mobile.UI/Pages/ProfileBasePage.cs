/*
 * A base page with a dark grey background and Android status bar, and with the iOS safe area
 * switched off.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages
{
    public class ProfileBasePage<T> : AlviVelBasePage<T>
        where T : AlviVelPageModel, IBasePageModel
    {
        public ProfileBasePage()
        {
            UseOrangeBackground = false;
            UseGreyBackground = true;
            UseXFSafeArea = false;
        }
    }
}
