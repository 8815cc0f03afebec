/*
 * Code-behind for a second content view whose markup is compiled XAML, adding no behaviour beyond
 * loading it.
 */
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Resource = AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Summary.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverlayForBestDayView : ContentView
    {
        public OverlayForBestDayView()
        {
            // Must run first in the constructor, because it creates the view's content from the
            // XAML.
            InitializeComponent();
        }
    }
}
