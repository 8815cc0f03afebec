/*
 * Code-behind for a compiled XAML page that derives from PermissionGroupedPage, typed with
 * BluetoothEnabledViewModel.
 */
using AlviVel.Mobile.UI.PageModels.Permissions;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Permissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothEnabledPage : PermissionGroupedPage<BluetoothEnabledViewModel>
    {
        public BluetoothEnabledPage()
        {
            // Builds the controls declared in the page's XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
