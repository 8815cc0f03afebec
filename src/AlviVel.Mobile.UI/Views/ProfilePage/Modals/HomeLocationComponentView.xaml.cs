/*
 * Code-behind for a profile modal view whose tap handler marks a country selection as in progress
 * on the bound view model.
 */
using System;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeLocationComponentView : ProfileComponentContentBaseView
    {
        private ComponentPage _page;

        public HomeLocationComponentView()
        {
            InitializeComponent();
        }

        private void OnCountryPickerTapped(object sender, EventArgs e)
        {
            HomeLocationComponentViewModel viewModel = BindingContext as HomeLocationComponentViewModel;

            // The tap does nothing when BindingContext is null or is not a
            // HomeLocationComponentViewModel.
            if (viewModel != null)
            {
                viewModel.CountrySelectionInProgress = true;
            }
        }
    }
}
