/*
 * Code-behind for an XAML-compiled page, typed to its page model through the generic base page.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountAgreementPage : AlviVelBasePage<AccountAgreementPageModel>
    {
        public AccountAgreementPage()
        {
            // Loads the controls declared in the compiled XAML.
            InitializeComponent();
        }
    }
}
