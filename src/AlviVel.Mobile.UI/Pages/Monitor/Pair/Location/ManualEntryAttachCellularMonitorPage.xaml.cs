/*
 * Code-behind for a page typed to its page model through a generic base page; it adds nothing
 * beyond loading its XAML.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualEntryAttachCellularMonitorPage : OrangeNavWhiteContentBasePage<ManualEntryAttachCellularMonitorPageModel>
    {
        public ManualEntryAttachCellularMonitorPage()
        {
            // Builds the controls declared in the paired XAML, so it must run before any code
            // touches them.
            InitializeComponent();
        }
    }
}
