/*
 * Xamarin.Forms page whose XAML is compiled at build time, typed to MissingPostcodePageModel
 * through its generic base page.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissingPostcodePage : AlviVelBasePage<MissingPostcodePageModel>
    {
        public MissingPostcodePage()
        {
            // Loads the compiled XAML layout; without this call none of the page's declared
            // controls exist.
            InitializeComponent();
        }
    }
}
