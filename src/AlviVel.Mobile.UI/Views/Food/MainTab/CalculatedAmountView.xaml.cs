/*
 * Xamarin.Forms view with no logic beyond loading its XAML layout.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Food.MainTab
{
    public partial class CalculatedAmountView : ContentView
    {
        public CalculatedAmountView()
        {
            InitializeComponent();
        }
    }
}
