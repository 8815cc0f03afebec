/*
 * Code-behind for a XAML page compiled at build time, whose base page is typed to
 * LowBatteryWarningPageModel.
 */
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.Resources;


namespace AlviVel.Mobile.UI.Pages.Monitor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LowBatteryWarningPage : AlviVelBasePage<PageModels.Monitor.LowBatteryWarningPageModel>
    {
        public LowBatteryWarningPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
