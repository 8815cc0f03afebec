/*
 * Code-behind for a Xamarin.Forms content view whose layout lives entirely in its XAML, which is
 * compiled at build time.
 */
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Resource = AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Summary.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverlayForAverageDayView : ContentView
    {
        public OverlayForAverageDayView()
        {
            // Builds the elements declared in the XAML, so named elements stay unset until this
            // call returns.
            InitializeComponent();
        }
    }
}
