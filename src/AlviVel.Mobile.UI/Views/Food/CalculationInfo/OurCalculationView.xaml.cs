/*
 * Xamarin.Forms view whose content is declared entirely in its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Food.CalculationInfo
{
    public partial class OurCalculationView : ContentView
    {
        public OurCalculationView()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
