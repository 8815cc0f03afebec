/*
 * Code-behind for a Xamarin.Forms view that loads its compiled XAML and can hand form setup to its
 * PasswordCheckPageModel binding context.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordCheckView : ContentView
    {
        public PasswordCheckView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the binding context is null or another type, since the as-cast then
        /// yields null and the call is skipped.
        /// </summary>
        private void SetupForm()
        {
            (BindingContext as PasswordCheckPageModel)?.SetupForm();
        }
    }
}
