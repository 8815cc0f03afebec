/*
 * Code-behind for a Xamarin.Forms page, typed to FoodPageModel through its generic base.
 */
using AlviVel.Mobile.PageModels.Dogs.Food;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AlviVel.Mobile.Pages.Dogs.Food
{
    public partial class FoodPage : AlviVelBasePage<FoodPageModel>
    {
        public FoodPage()
        {
            // Builds the XAML layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
