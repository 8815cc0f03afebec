/*
 * Code-behind for a Xamarin.Forms page, with XAML compiled at build time, bound by generic type to
 * its page model.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherPairErrorPage : OrangeNavWhiteContentBasePage<OtherPairErrorPageModel>
    {
        public OtherPairErrorPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
