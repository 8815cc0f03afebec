/*
 * Code-behind for a XAML content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnsupportedLocationView : ContentView
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup; without it the view stays empty.
        /// </summary>
        public UnsupportedLocationView() => InitializeComponent();
    }
}
