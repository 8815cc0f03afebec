/*
 * Xamarin.Forms navigation page tied to IdealWeightNavigationPageModel through IBasePage, opening
 * on a supplied root page.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public class IdealWeightNavigationPage : NavigationPage, IBasePage<IdealWeightNavigationPageModel>
    {
        /// <summary>
        /// The base constructor pushes p as the root of the navigation stack.
        /// </summary>
        public IdealWeightNavigationPage(Page p) : base(p)
        {
        }
    }
}
