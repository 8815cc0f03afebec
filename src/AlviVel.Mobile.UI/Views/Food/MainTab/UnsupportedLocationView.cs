/*
 * Xamarin.Forms content view that only builds its UI through InitializeComponent, adding no logic.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Food.MainTab
{
    public partial class UnsupportedLocationView : ContentView
    {
        public UnsupportedLocationView()
        {
            InitializeComponent();
        }
    }
}
