/*
 * Defines a Xamarin.Forms view whose content comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Permissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AndroidBluetoothEnableInstructions : Xamarin.Forms.ContentView
    {
        public AndroidBluetoothEnableInstructions()
        {
            // Builds the child controls from that XAML; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
