/*
 * A content view that builds its XAML-defined components when constructed and can pass form setup
 * on to a SignInPageModel binding context.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.UserAccount.Auth
{
    public partial class SignInView : ContentView
    {
        public SignInView()
        {
            InitializeComponent();
        }
        
        private void SetupForm()
        {
            // A null binding context or one of any other type fails this pattern match, so nothing
            // is set up.
            if (BindingContext is SignInPageModel model)
            {
                model.SetupForm();
            }
        }
    }
}
