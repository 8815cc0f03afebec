/*
 * Builds the XAML-defined split view page for DogSplitViewPageModel and hides the navigation bar
 * that a hosting NavigationPage would show.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Dogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogSplitViewPage : SplitViewPage, IBasePage<DogSplitViewPageModel>
    {
        public DogSplitViewPage()
        {
			InitializeComponent();

			// This only has an effect when a NavigationPage hosts this page.
			NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
