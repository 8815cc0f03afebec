/*
 * Code-behind for the onboarding welcome page, typed to WelcomePageModel through the generic base
 * page, with its XAML compiled at build time.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : AlviVelBasePage<WelcomePageModel>
    {
        public WelcomePage()
        {
            // Builds the controls declared in the XAML; named elements are unset until this call
            // runs.
            InitializeComponent();
        }
    }
}
