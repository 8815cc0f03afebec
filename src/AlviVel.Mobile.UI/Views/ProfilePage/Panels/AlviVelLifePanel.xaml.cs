/*
 * A Xamarin.Forms view with no behavior beyond its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlviVelLifePanel : ContentView {
        public AlviVelLifePanel() {
            // Builds the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
