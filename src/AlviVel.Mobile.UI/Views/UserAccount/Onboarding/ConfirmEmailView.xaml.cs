/*
 * Code-behind for a Xamarin.Forms view whose constructor only builds its markup-declared content.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    public partial class ConfirmEmailView : ContentView
    {
        public ConfirmEmailView()
        {
            // Builds the markup-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
