/*
 * Pairs a NavigationPage with DogLoadingNavigationPageModel through IBasePage, passing the given
 * root page straight to the base constructor.
 */
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs
{
    public class DogLoadingNavigationPage : NavigationPage, IBasePage<DogLoadingNavigationPageModel>
    {
        public DogLoadingNavigationPage(Page p) : base(p) { }
    }
}
