/*
 * Xamarin.Forms content view whose constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Food.CalculationInfo
{
    public partial class InformationWeUseView : ContentView
    {
        public InformationWeUseView()
        {
            InitializeComponent();
        }
    }
}
