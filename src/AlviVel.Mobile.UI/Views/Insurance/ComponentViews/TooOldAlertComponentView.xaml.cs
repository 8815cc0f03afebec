/*
 * Code-behind for a compiled XAML view that inherits InsuranceComponentContentBaseView and adds
 * nothing beyond loading its markup.
 */
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TooOldAlertComponentView : AlviVel.Mobile.UI.Views.ProfilePage.Modals.InsuranceComponentContentBaseView
    {
        public TooOldAlertComponentView()
        {
            // Builds the controls declared in the paired XAML, so named elements are unavailable
            // until this call runs.
            InitializeComponent();
        }
    }
}
