/*
 * Code-behind for a XAML-compiled view that only loads its markup and adds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketingConsentView : ContentView
    {
        public MarketingConsentView()
        {

            // Builds the elements declared in the XAML, so they do not exist until this call.
            InitializeComponent();

        }
    }
}
