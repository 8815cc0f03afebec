/*
 * Code-behind for a Xamarin.Forms content view whose XAML is compiled at build time; it only
 * builds the markup-defined layout.
 */
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotePackageView : ContentView
    {
        public QuotePackageView()
        {
            // Builds the elements declared in the XAML; until it runs, fields for elements named
            // in the markup stay unset.
            InitializeComponent();
        }
    }
}
