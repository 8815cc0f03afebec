/*
 * Code-behind for an onboarding page whose XAML is compiled at build time, bound to
 * WeKnowYouPageModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeKnowYouPage : AlviVelBasePage<PageModels.UserAccount.Onboarding.WeKnowYouPageModel> {
        public WeKnowYouPage() {
            // Builds the XAML-declared UI; named controls stay null until this call completes.
            InitializeComponent();
        }
    }
}
