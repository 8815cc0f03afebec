/*
 * Code-behind for a Xamarin.Forms content view whose only work is building its layout from the
 * matching XAML.
 */
using AlviVel.Mobile.Interfaces;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using AlviVel.Mobile.UI.Views.Library;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    public partial class CreateAccountView : ContentView
    {
        public CreateAccountView()
        {
            // Builds the controls declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
