/*
 * Code-behind for a XAML page tied to its page model through the generic base page; it only builds
 * its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordReminderEmailPage : AlviVelBasePage<PasswordReminderEmailPageModel>
    {
        public PasswordReminderEmailPage()
        {
            // Builds the controls declared in the compiled XAML, so named elements are null until
            // this call returns.
            InitializeComponent();
        }
    }
}
