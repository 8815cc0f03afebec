/*
 * Declares a XAML-compiled page whose base class ties it to WeightChangeWarningPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightChangeWarningPage : AlviVelBasePage<WeightChangeWarningPageModel>
    {
        public WeightChangeWarningPage()
        {
            // Builds the controls from the compiled XAML; named elements are null before this
            // call.
            InitializeComponent();
        }
    }
}
