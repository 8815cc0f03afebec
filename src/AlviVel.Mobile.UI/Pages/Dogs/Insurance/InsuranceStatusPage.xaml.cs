/*
 * Declares a XAML-compiled page whose generic base page is typed to InsuranceStatusPageModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceStatusPage : AlviVelBasePage<InsuranceStatusPageModel>
    {
        public InsuranceStatusPage()
        {
            // Builds the controls declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
