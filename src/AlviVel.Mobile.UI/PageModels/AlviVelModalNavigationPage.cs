/*
 * A navigation page whose background color is copied from the root page when it is built.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels
{
    public class AlviVelModalNavigationPage : NavigationPage
    {
        public AlviVelModalNavigationPage(Page page) : base(page)
        {
            BackgroundColor = page.BackgroundColor;
        }
    }
}
