/*
 * Xamarin.Forms content view whose layout comes from its companion XAML.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    public partial class PasswordRequiredView : ContentView
    {
        public PasswordRequiredView()
        {
            // Builds the XAML-declared elements, which are unavailable before this call.
            this.InitializeComponent();
        }
    }
}
