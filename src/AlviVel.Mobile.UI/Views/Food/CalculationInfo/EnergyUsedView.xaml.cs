/*
 * Code-behind for a XAML view; the XamlCompilation attribute compiles its markup at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Food.CalculationInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnergyUsedView
    {
        /// <summary>
        /// InitializeComponent builds the elements declared in the XAML, so any code touching them
        /// must follow it.
        /// </summary>
        public EnergyUsedView() => InitializeComponent();
    }
}
