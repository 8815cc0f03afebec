/*
 * Code-behind for a XAML page whose base class is generic over its page model type, here
 * ConnectionCancellationPageModel.
 */
using AlviVel.Mobile.UI;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionCancellationPage : OrangeNavWhiteContentBasePage<ConnectionCancellationPageModel>
    {
        public ConnectionCancellationPage()
        {
            // Builds the page's controls from its XAML, which the attribute above compiles at
            // build time.
            InitializeComponent();
        }
    }
}
