/*
 * Xamarin.Forms page whose base class is typed with InvalidCodePageModel; its own code only loads
 * its XAML layout.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvalidCodePage : OrangeNavWhiteContentBasePage<InvalidCodePageModel>
    {
        public InvalidCodePage()
        {
            // Creates the controls declared in the XAML, which the XamlCompilation attribute has
            // compiled at build time.
            InitializeComponent();
        }
    }
}
