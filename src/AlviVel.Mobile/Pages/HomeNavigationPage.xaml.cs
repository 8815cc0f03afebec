/*
 * Wraps a given root page in a navigation page. Each time the page appears, it adds a ShadowEffect
 * in brand dark grey-blue with radius 10 and zero offset.
 */
using AlviVel.Mobile.Effects;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages
{
    public class HomeNavigationPage : NavigationPage, IBasePage<HomeNavigationPageModel>
    {
        public HomeNavigationPage(Page p) : base(p)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

           Effects.Add(new ShadowEffect()
            {
                Radius = 10,
                DistanceX = 0,
                DistanceY = 0,
                Color = Brand.DarkGreyBlue
            });
        }
    }
}
