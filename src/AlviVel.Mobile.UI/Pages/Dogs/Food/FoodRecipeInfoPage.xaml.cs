/*
 * Page tied to FoodRecipeInfoPageModel through the generic base page.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Food;

namespace AlviVel.Mobile.UI.Pages.Dogs.Food
{
    public partial class FoodRecipeInfoPage : AlviVelBasePage<FoodRecipeInfoPageModel>
    {
        public FoodRecipeInfoPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
