/*
 * Code-behind for a Xamarin.Forms ContentView whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviousRecordingNotchView : ContentView
    {
        public PreviousRecordingNotchView()
        {
            // Builds the XAML-defined content; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
