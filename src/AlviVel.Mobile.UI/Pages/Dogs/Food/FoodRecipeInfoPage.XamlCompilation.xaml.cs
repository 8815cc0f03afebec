using AlviVel.Mobile.DataAccess;
using AlviVel.Mobile.UI.PageModels.Dogs.Food;
using AlviVel.Mobile.UI.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Food
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodRecipeInfoPage : AlviVelBasePage<FoodRecipeInfoPageModel>
    {
    }
}
