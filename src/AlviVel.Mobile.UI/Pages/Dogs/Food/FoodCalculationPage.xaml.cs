/*
 * Code-behind for a compiled XAML page, typed to FoodCalculationPageModel through the generic
 * AlviVelBasePage.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Food;
using AlviVel.Mobile.UI.Services.UI.Statusbar;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Food
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodCalculationPage : AlviVelBasePage<FoodCalculationPageModel>
    {
        public FoodCalculationPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
