/*
 * A navigation page type tied to DogLoadingNavigationPageModel, wrapping whatever root page it is
 * given.
 */
using AlviVel.Mobile.PageModels.Dogs;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Dogs
{
    public class DogLoadingNavigationPage : NavigationPage, IBasePage<DogLoadingNavigationPageModel>
    {
        public DogLoadingNavigationPage(Page p) : base(p) { }
    }
}
