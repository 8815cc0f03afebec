/*
 * Code-behind for a Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Food.CalculationInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnergyNeedView : ContentView
    {
        public EnergyNeedView()
        {
            // Loads the paired XAML markup into this view.
            InitializeComponent();
        }
    }
}
