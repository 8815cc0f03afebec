/*
 * Xamarin.Forms page with build-time compiled XAML, tied to UserDetailsPageModel through its
 * generic base page.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDetailsPage : AlviVelBasePage<UserDetailsPageModel>
    {
        public UserDetailsPage()
        {
            // Builds the controls declared in the page's XAML; they don't exist until this call
            // runs.
            InitializeComponent();
        }
    }
}
