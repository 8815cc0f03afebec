/*
 * Code-behind for a compiled XAML view derived from InsuranceComponentContentBaseView that only
 * loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsChangeAlertComponentView : AlviVel.Mobile.UI.Views.ProfilePage.Modals.InsuranceComponentContentBaseView
    {
        public TermsChangeAlertComponentView()
        {
            // Without this call, the controls declared in the XAML are never created.
            InitializeComponent();
        }
    }
}
