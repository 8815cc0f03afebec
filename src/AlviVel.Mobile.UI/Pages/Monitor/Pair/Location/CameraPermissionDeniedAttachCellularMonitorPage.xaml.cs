/*
 * Code-behind for a XAML-compiled page, typed by its page model through the generic base page,
 * which loads its markup when constructed.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPermissionDeniedAttachCellularMonitorPage : OrangeNavWhiteContentBasePage<CameraPermissionDeniedAttachCellularMonitorPageModel>
    {
        public CameraPermissionDeniedAttachCellularMonitorPage()
        {
            // Builds the elements declared in the XAML; without this call the page stays empty.
            this.InitializeComponent();
        }
    }
}
