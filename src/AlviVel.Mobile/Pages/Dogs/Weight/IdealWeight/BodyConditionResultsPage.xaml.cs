/*
 * Code-behind for the body condition results page, tied to its page model through the generic base
 * page.
 */
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BodyConditionResultsPage : AlviVelBasePage<BodyConditionResultsPageModel>
    {
        public BodyConditionResultsPage()
        {
            // Builds the controls declared in the paired XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
