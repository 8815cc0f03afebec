/*
 * Code-behind for a XAML content view whose markup is compiled at build time and loaded on
 * construction.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Food;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Food.CalculationInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhyThisAmountView : ContentView
    {
        public WhyThisAmountView()
        {
            // Builds the elements declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
