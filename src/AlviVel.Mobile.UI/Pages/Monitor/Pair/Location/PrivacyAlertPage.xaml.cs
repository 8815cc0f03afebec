/*
 * Code-behind for a XAML page that only loads its markup, passing PrivacyAlertPageModel as the
 * type argument to its base page.
 */
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyAlertPage : OrangeNavWhiteContentBasePage<PageModels.Monitor.Pair.Location.PrivacyAlertPageModel>
    {
        public PrivacyAlertPage()
        {
            // Builds the controls declared in the compiled XAML; without this call the page shows
            // none of its markup.
            InitializeComponent();
        }
    }
}
