/*
 * Code-behind for a XAML page whose generic base takes HowItWorksPageModel; the XAML is compiled
 * at build time.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Explanatory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowItWorksPage : AlviVelBasePage<HowItWorksPageModel>
    {
        public HowItWorksPage()
        {
            // Builds the visual tree declared in the page's XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
