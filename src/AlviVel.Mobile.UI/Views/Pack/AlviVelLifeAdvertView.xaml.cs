/*
 * Code-behind for a content view with no members of its own beyond loading its XAML-defined
 * layout.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.Pack.Leaderboards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlviVelLifeAdvertView : ContentView
    {
        public AlviVelLifeAdvertView()
        {
            // Builds the elements declared in the paired XAML.
            InitializeComponent();
        }
    }
}
