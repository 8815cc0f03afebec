/*
 * Code-behind for a quote result screen, typed to QuoteResultPageModel through AlviVelBasePage;
 * its constructor only builds the XAML-declared layout.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Shared;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuoteResultPage : AlviVelBasePage<PageModels.Dogs.Insurance.QuoteResultPageModel>
    {
        public QuoteResultPage()
        {
            // Must run before any code touches XAML-named elements, which stay null until it runs.
            InitializeComponent();
        }
    }
}
