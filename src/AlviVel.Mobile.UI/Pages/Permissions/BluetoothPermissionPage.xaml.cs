/*
 * Xamarin.Forms page for the Bluetooth permission step, with its view model type given as the
 * generic base page's argument.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Permissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothPermissionPage : PermissionGroupedPage<AlviVel.Mobile.UI.PageModels.Permissions.BluetoothPermissionViewModel>
    {
        public BluetoothPermissionPage ()
        {
            // Builds the controls declared in the page's compiled XAML; until it runs, the page
            // has none of them.
            this.InitializeComponent ();
        }
    }
}
