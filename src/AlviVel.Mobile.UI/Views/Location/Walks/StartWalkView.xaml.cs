/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartWalkView : ContentView
    {
        public StartWalkView()
        {
            // Builds the elements declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
