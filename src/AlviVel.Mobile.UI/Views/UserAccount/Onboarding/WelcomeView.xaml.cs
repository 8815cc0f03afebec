/*
 * Onboarding welcome view whose constructor only builds its layout from the paired XAML markup.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.Utilities.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    public partial class WelcomeView : ContentView
    {
        public WelcomeView() 
        {
            // Creates the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
