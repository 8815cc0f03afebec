/*
 * Xamarin.Forms page tied to WeightChangeWarningPageModel through its generic base class; its code
 * only loads the XAML layout.
 */
using AlviVel.Mobile.PageModels.Dogs.Weight;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Weight
{
    public partial class WeightChangeWarningPage : AlviVelBasePage<WeightChangeWarningPageModel>
    {
        public WeightChangeWarningPage()
        {
            // Builds the controls declared in the page's XAML; without this call they are never
            // created.
            InitializeComponent();
        }
    }
}
