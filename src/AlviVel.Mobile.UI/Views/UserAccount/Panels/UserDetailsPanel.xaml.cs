/*
 * Code-behind for a Xamarin.Forms view whose layout lives entirely in its build-time-compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.UserAccount.Panels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDetailsPanel : ContentView {
        public UserDetailsPanel() {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
