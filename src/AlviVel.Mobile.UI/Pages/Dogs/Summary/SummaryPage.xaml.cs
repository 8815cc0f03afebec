/*
 * Dog summary page bound to SummaryPageModel; each time it appears, it has the page model refresh
 * each panel.
 */
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.Dogs.Summary;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages.Dogs.Summary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPage : AlviVelBasePage<SummaryPageModel>
    {
        public SummaryPage()
        {
            // Builds the compiled XAML layout; the page's controls are unavailable until this
            // runs.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.ExecuteOnPageModel(async (pm) =>
            {
                await pm.RefreshEachPanel(false);
            });
        }
    }
}
