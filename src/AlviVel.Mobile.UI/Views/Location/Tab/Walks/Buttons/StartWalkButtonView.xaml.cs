/*
 * Code-behind for a XAML-defined view; its only behaviour is loading the markup, which is compiled
 * at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartWalkButtonView : ContentView
    {
        public StartWalkButtonView()
        {
            // Builds the controls declared in the paired XAML; named elements are unset until this
            // runs.
            InitializeComponent();
        }
    }
}
