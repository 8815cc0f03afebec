/*
 * Defines a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Summary.Distance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistanceSummaryPanel : ContentView
    {
        /// <summary>
        /// Builds the XAML-declared children; without this call the view would show nothing.
        /// </summary>
        public DistanceSummaryPanel() => InitializeComponent();
    }
}
