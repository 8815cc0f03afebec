/*
 * Code-behind for a Xamarin.Forms page, with XAML compiled at build time, tied to
 * ConnectionCompletePageModel through its generic base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    using PageModels.Monitor.Pair.Location;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionCompletePage : OrangeNavWhiteContentBasePage<ConnectionCompletePageModel>
    {
        public ConnectionCompletePage()
        {
            // Builds the XAML-declared view tree; named elements from the XAML stay unset until
            // this call runs.
            InitializeComponent();
        }
    }
}
