/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time, with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.Resources;


namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationImageWithText : ContentView
    {
        public NotificationImageWithText()
        {
            // Builds the XAML-defined children; elements named in the XAML are null until this
            // call runs.
            InitializeComponent();
        }
    }
}
