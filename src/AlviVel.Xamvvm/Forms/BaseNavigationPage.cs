using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Xamvvm.Forms
{
    /// <summary>
    /// Navigation page built for a registered navigation page model that has no page class of its
    /// own.
    /// </summary>
    public class BaseNavigationPage<TPageModel> : NavigationPage, IBasePage<TPageModel>
        where TPageModel : class, IBasePageModel
    {
        public BaseNavigationPage(Page root) : base(root)
        {
        }
    }
}
