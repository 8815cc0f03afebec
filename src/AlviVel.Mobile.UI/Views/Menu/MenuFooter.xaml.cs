/*
 * Code-behind for a XAML content view, compiled at build time, with no added behaviour.
 */
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuFooter : ContentView
    {
        public MenuFooter()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
