/*
 * Compiled-XAML page that derives from AlviVelBasePage with FoodPageModel as its type argument.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Food;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Food
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodPage : AlviVelBasePage<FoodPageModel>
    {
        public FoodPage()
        {
            // Builds the controls declared in the page's XAML; they are unavailable until this
            // runs.
            InitializeComponent();
        }
    }
}
