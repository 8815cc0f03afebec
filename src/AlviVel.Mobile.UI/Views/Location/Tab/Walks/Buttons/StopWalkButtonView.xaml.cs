/*
 * Code-behind for a content view whose XAML is compiled at build time instead of parsed at
 * runtime.
 */
namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Buttons {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class StopWalkButtonView : ContentView {
        public StopWalkButtonView() {
            // Builds the elements declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
