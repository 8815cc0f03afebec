/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.UserAccount
{
    public partial class StartScreenView : ContentView
    {
        public StartScreenView()
        {
            // Builds the XAML-declared elements, which must exist before any code uses them.
            InitializeComponent();
        }
    }
}
