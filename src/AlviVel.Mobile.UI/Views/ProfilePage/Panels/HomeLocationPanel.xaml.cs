/*
 * Code-behind for a compiled-XAML content view that only loads its markup and adds no behavior.
 */
using AlviVel.Mobile.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeLocationPanel : ContentView
    {
        public HomeLocationPanel()
        {
            // Builds the elements declared in the paired XAML; named elements are null until this
            // runs.
            InitializeComponent();
        }
    }
}
