/*
 * Code-behind for a dog flyout page tied to DogsStackedFlyoutPageModel through IBasePage; it loads
 * compiled XAML and hides the navigation bar.
 */
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DogStackedFlyoutPage : StackedFlyoutPage, IBasePage<DogsStackedFlyoutPageModel>
	{
		public DogStackedFlyoutPage()
		{
			InitializeComponent();
			// Hides the bar that a containing NavigationPage would otherwise show above this page.
			NavigationPage.SetHasNavigationBar(this, false);
		}
	}
}
