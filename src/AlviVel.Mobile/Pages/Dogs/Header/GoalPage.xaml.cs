/*
 * Xamarin.Forms page code-behind tying its build-time-compiled XAML to the GoalPageModel type
 * through the generic base page.
 */
using AlviVel.Mobile.PageModels.Dogs.Header;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoalPage : AlviVelBasePage<GoalPageModel>
    {

        public GoalPage()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
