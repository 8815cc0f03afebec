/*
 * Code-behind for the Pack stacked flyout page, bound to PackStackedFlyoutPageModel, which loads
 * its XAML and hides the navigation bar.
 */
using AlviVel.Mobile.UI.PageModels.Pack;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Pack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackStackedFlyoutPage : StackedFlyoutPage, IBasePage<PackStackedFlyoutPageModel>
    {
        public PackStackedFlyoutPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
