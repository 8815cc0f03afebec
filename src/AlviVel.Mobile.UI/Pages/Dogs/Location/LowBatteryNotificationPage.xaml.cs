/*
 * Code-behind for a Xamarin.Forms page typed on LowBatteryNotificationPageModel through the
 * AlviVelBasePage generic base, with its XAML compiled at build time.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using AlviVel.Mobile.UI.Pages;

using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LowBatteryNotificationPage : AlviVelBasePage<LowBatteryNotificationPageModel>
    {
        public LowBatteryNotificationPage()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // none of them.
            InitializeComponent();
        }
    }
}
