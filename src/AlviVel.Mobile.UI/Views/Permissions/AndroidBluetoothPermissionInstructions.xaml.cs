/*
 * Code-behind for a ContentView whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Permissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AndroidBluetoothPermissionInstructions : ContentView
    {
        public AndroidBluetoothPermissionInstructions()
        {
            // Creates the XAML-declared content when the view is constructed.
            InitializeComponent();
        }
    }
}
