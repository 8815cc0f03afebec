/*
 * Code-behind for a XAML page, compiled at build time, whose generic base type pairs it with
 * InsuranceProviderDisclaimerPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceProviderDisclaimerPage : AlviVelBasePage<InsuranceProviderDisclaimerPageModel>
    {
        public InsuranceProviderDisclaimerPage()
        {
            // Loads the page's XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
