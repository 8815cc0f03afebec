/*
 * Code-behind for a content view compiled from XAML that adds no behavior of its own.
 */
using AlviVel.Mobile.UI.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GpsAlviVelAdvertView : ContentView
    {
        public GpsAlviVelAdvertView()
        {
            // Builds the view's children from its XAML, so named elements stay unset until this
            // runs.
            InitializeComponent();
        }
    }
}
