/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllDoneView : ContentView
    {
        public AllDoneView()
        {
            // Builds the elements declared in the XAML, so it must run before they are used.
            InitializeComponent();
        }
    }
}
