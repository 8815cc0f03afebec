/*
 * Code-behind for a Xamarin.Forms page whose generic base takes LearnMorePageModel as its type
 * argument.
 */
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Services.UI.Statusbar;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LearnMorePage : AlviVelBasePage<LearnMorePageModel>
    {
        public LearnMorePage()
        {
            // Builds the page's elements from its compiled XAML, so named elements are not set
            // until this call has run.
            InitializeComponent();
        }
    }
}
