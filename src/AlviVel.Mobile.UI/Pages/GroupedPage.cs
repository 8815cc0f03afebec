using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages
{
    /// <summary>
    /// Adds nothing to AlviVelBasePage; it only groups pages under a shared base type.
    /// </summary>
    public abstract class GroupedPage<T> : AlviVelBasePage<T>
        where T : AlviVelPageModel, IBasePageModel
    {
        protected GroupedPage()
        {
        }
    }
}
