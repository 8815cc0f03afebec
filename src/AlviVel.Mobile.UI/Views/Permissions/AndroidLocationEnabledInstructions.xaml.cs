/*
 * Code-behind for a ContentView whose content comes wholly from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Permissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AndroidLocationEnableInstructions : ContentView
    {
        public AndroidLocationEnableInstructions()
        {
            // Loads that XAML content at construction.
            InitializeComponent();
        }
    }
}
